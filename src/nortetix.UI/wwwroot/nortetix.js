// nortetix.UI script. A plain script (not a module): the page loads it after Bootstrap 5.3's
// bundle as _content/nortetix.UI/nortetix.js. The C# side calls it through UiUtilities and
// EventStateService.
(function () {
    'use strict';

    var FADE_MS = 200;          // matches the opacity transition of .nortetix-overlay-wrapper
    var EDGE_PX = 40;           // a swipe-back must start this close to the left edge
    var MIN_SWIPE_PX = 80;      // and move at least this far to the right

    var debug = false;
    var toasts = {};            // toastId -> { element, onHidden }
    var swipes = {};            // pageId -> { element, onStart, onEnd, dotNetRef }

    function log() {
        if (debug) console.log.apply(console, ['[nortetixUI]'].concat([].slice.call(arguments)));
    }

    window.nortetixUI = {
        device: 'WEB',

        /** Stores the platform (NativeDevice name) and the debug flag. */
        init: function (device, isDebug) {
            window.nortetixUI.device = device || 'WEB';
            debug = !!isDebug;
            log('init', device);
        },

        setDebug: function (isDebug) {
            debug = !!isDebug;
        },

        // ---- overlay fade (P11OverlayNative) ----

        /** Fades the overlay in or out; when shown it takes the focus so Escape reaches it. */
        showSimpleOverlay: function (element, show) {
            if (!element) return;
            if (show) {
                void element.offsetWidth; // commit opacity 0 first, so the transition runs
                element.classList.add('nortetix-overlay-visible');
                element.focus({ preventScroll: true });
            } else {
                element.classList.remove('nortetix-overlay-visible');
            }
        },

        /** Fades the overlay with this id out; resolves when the fade has ended. */
        hideSimpleOverlay: function (overlayId) {
            var element = document.getElementById(overlayId);
            if (!element) return;
            element.classList.remove('nortetix-overlay-visible');
            return new Promise(function (resolve) { setTimeout(resolve, FADE_MS); });
        },

        // ---- swipe-to-back (P11PageNative) ----

        /** A right swipe from the left edge of the container calls CloseFromJS on the page. */
        initPageSwipe: function (container, pageId, dotNetRef) {
            window.nortetixUI.releasePageSwipe(pageId);
            if (!container) return;

            var startX = null;
            var startY = 0;
            var onStart = function (e) {
                var touch = e.touches[0];
                startX = touch.clientX <= EDGE_PX ? touch.clientX : null;
                startY = touch.clientY;
            };
            var onEnd = function (e) {
                if (startX === null) return;
                var touch = e.changedTouches[0];
                var dx = touch.clientX - startX;
                var dy = Math.abs(touch.clientY - startY);
                startX = null;
                if (dx >= MIN_SWIPE_PX && dy < dx / 2) {
                    log('swipe back', pageId);
                    dotNetRef.invokeMethodAsync('CloseFromJS');
                }
            };
            container.addEventListener('touchstart', onStart, { passive: true });
            container.addEventListener('touchend', onEnd, { passive: true });
            swipes[pageId] = { element: container, onStart: onStart, onEnd: onEnd, dotNetRef: dotNetRef };
            log('swipe on', pageId);
        },

        /** Removes the listeners of the page and releases its .NET reference. */
        releasePageSwipe: function (pageId) {
            var entry = swipes[pageId];
            if (!entry) return;
            delete swipes[pageId];
            entry.element.removeEventListener('touchstart', entry.onStart);
            entry.element.removeEventListener('touchend', entry.onEnd);
            try { entry.dotNetRef.dispose(); } catch (e) { /* already released */ }
            log('swipe off', pageId);
        },

        // ---- toasts (P11Toast, through bootstrap.Toast) ----

        /** Creates the bootstrap.Toast; once hidden, JsToastHidden(toastId) is called on the host. */
        initializeToast: function (element, dotNetRef, toastId, options) {
            if (!element) return;
            if (!window.bootstrap || !window.bootstrap.Toast) {
                throw new Error('nortetixUI: Bootstrap 5.3 bundle (bootstrap.Toast) is not loaded.');
            }
            var onHidden = function () { dotNetRef.invokeMethodAsync('JsToastHidden', toastId); };
            element.addEventListener('hidden.bs.toast', onHidden);
            bootstrap.Toast.getOrCreateInstance(element, options);
            toasts[toastId] = { element: element, onHidden: onHidden };
        },

        showToast: function (element) {
            if (element) bootstrap.Toast.getOrCreateInstance(element).show();
        },

        hideToast: function (element) {
            var toast = element && bootstrap.Toast.getInstance(element);
            if (toast) toast.hide();
        },

        /** Works by id when the element has already left the page. */
        disposeToast: function (element, toastId) {
            var entry = toasts[toastId];
            delete toasts[toastId];
            var target = element || (entry && entry.element);
            if (!target) return;
            if (entry) target.removeEventListener('hidden.bs.toast', entry.onHidden);
            var toast = window.bootstrap && bootstrap.Toast.getInstance(target);
            if (toast) toast.dispose();
        }
    };
})();
