// pE_Web: the browser side of pE (PlatformBase, AppStateBase, AppInitializerBase, the pE pages).
// A plain script: load it as _content/pE/pE_Web.js before the Blazor script.
window.pE_Web = {
    // Right-to-left for Arabic: the page direction and Bootstrap's RTL stylesheet.
    setRtl: function (rtl) {
        document.documentElement.setAttribute('dir', rtl ? 'rtl' : 'ltr');
        document.querySelectorAll('link[rel="stylesheet"][href*="bootstrap"]').forEach(function (link) {
            var href = link.getAttribute('href');
            link.setAttribute('href', rtl
                ? href.replace(/bootstrap(\.min)?\.css$/, 'bootstrap.rtl$1.css')
                : href.replace(/bootstrap\.rtl(\.min)?\.css$/, 'bootstrap$1.css'));
        });
    },

    storage: {
        get: function (key) { return window.localStorage.getItem(key); },
        set: function (key, value) { window.localStorage.setItem(key, value); },
        remove: function (key) { window.localStorage.removeItem(key); }
    },

    clipboard: {
        writeText: function (text) { return navigator.clipboard.writeText(text); }
    },

    share: {
        // The clipboard stands in for a missing share sheet (shareText).
        isSupported: function () { return typeof navigator.share === 'function' || !!navigator.clipboard; },
        // The share sheet; without one the text goes to the clipboard. Closing the sheet is no error.
        shareText: async function (title, text) {
            if (typeof navigator.share !== 'function') {
                return navigator.clipboard.writeText(title ? title + ': ' + text : text);
            }
            try {
                await navigator.share({ title: title, text: text });
            } catch (e) {
                if (e.name !== 'AbortError') { throw e; }
            }
        }
    },

    // Saves a DotNetStreamReference as a download.
    download: async function (fileName, streamRef, mimeType) {
        var blob = new Blob([await streamRef.arrayBuffer()], { type: mimeType || 'application/octet-stream' });
        var url = URL.createObjectURL(blob);
        var a = document.createElement('a');
        a.href = url;
        a.download = fileName;
        document.body.appendChild(a);
        a.click();
        a.remove();
        URL.revokeObjectURL(url);
    },

    // Reports navigator.onLine now and on every change to the .NET method UpdateIsInternetConnected.
    connectivity: {
        watch: function (dotNetRef) {
            var report = function () { dotNetRef.invokeMethodAsync('UpdateIsInternetConnected', navigator.onLine); };
            if (pE_Web.connectivity._report) {
                window.removeEventListener('online', pE_Web.connectivity._report);
                window.removeEventListener('offline', pE_Web.connectivity._report);
            }
            pE_Web.connectivity._report = report;
            window.addEventListener('online', report);
            window.addEventListener('offline', report);
            report();
        }
    },

    console: {
        // level: "Log" or "Error" (AppLogLevel); data is logged beside the message when given.
        log: function (level, message, data, trace) {
            var write = level === 'Error' ? console.error : console.log;
            if (data === null || data === undefined) { write(message); } else { write(message, data); }
            if (trace) { console.trace(); }
        }
    }
};
