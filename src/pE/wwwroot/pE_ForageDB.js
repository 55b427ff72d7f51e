// The device store (IndexedDB through localforage) and the browser's reminders, as parts of
// pE_Web. Load it after localforage and pE_Web.js.
window.pE_Web.forageDB = {
    db: localforage.createInstance({ name: 'mireRa', storeName: 'tables' }),
    getTable: function (table) { return this.db.getItem(table); },
    setTable: function (table, json) { return this.db.setItem(table, json); },
    clear: function () { return this.db.clear(); },
    drop: function () { return localforage.dropInstance({ name: 'mireRa' }); }
};

window.pE_Web.notifications = {
    timers: {},
    requestPermission: async function () {
        if (!('Notification' in window)) { return false; }
        return (await Notification.requestPermission()) === 'granted';
    },
    schedule: function (id, title, body, atMs) {
        this.remove(id);
        var delay = Math.max(0, atMs - Date.now());
        if (delay > 2147483647) { return; } // beyond a timer's reach; scheduled again at a later start
        this.timers[id] = setTimeout(function () {
            delete window.pE_Web.notifications.timers[id];
            new Notification(title, { body: body, tag: id });
        }, delay);
    },
    remove: function (id) {
        clearTimeout(this.timers[id]);
        delete this.timers[id];
    },
    dispose: function () {
        Object.keys(this.timers).forEach(this.remove, this);
    }
};
