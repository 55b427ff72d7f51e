using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// The library's bridge to its script (wwwroot/nortetix.js, global nortetixUI, loaded by the
    /// page after Bootstrap's bundle) plus small shared helpers.
    /// </summary>
    public static class UiUtilities
    {
        /// <summary>
        /// Text colour that reads well on the given background: Dark on light and yellow surfaces,
        /// Light on the others. forceHighContrast always gives Dark (P11Label then uses a white
        /// background).
        /// </summary>
        public static LabelVariant GetContrastingLabelVariant(BackgroundVariant background, bool forceHighContrast)
        {
            if (forceHighContrast) return LabelVariant.Dark;

            return background switch
            {
                BackgroundVariant.Light or BackgroundVariant.Warning or BackgroundVariant.Info => LabelVariant.Dark,
                _ => LabelVariant.Light,
            };
        }

        /// <summary>
        /// Fades the overlay in (show true) or out and focuses it, so Escape reaches its keydown
        /// handler. JS: nortetixUI.showSimpleOverlay.
        /// </summary>
        public static ValueTask ShowSimpleOverlay(IJSRuntime js, ElementReference overlay, bool show)
            => js.InvokeVoidAsync("nortetixUI.showSimpleOverlay", overlay, show);

        /// <summary>
        /// Fades the overlay with this element id out; completes when the fade has ended. JS:
        /// nortetixUI.hideSimpleOverlay.
        /// </summary>
        public static ValueTask HideSimpleOverlay(IJSRuntime js, string overlayElementId)
            => js.InvokeVoidAsync("nortetixUI.hideSimpleOverlay", overlayElementId);

        /// <summary>
        /// Watches the page container for a right swipe that starts at the left edge and then
        /// calls CloseFromJS on the page. A second call for the same id replaces the first. JS:
        /// nortetixUI.initPageSwipe.
        /// </summary>
        public static ValueTask InitPageSwipeAsync(IJSRuntime js, ElementReference container, string pageId, DotNetObjectReference<P11PageNative> dotNetRef)
            => js.InvokeVoidAsync("nortetixUI.initPageSwipe", container, pageId, dotNetRef);

        /// <summary>
        /// Removes the swipe listeners of the page and releases its .NET reference. JS:
        /// nortetixUI.releasePageSwipe.
        /// </summary>
        public static ValueTask ReleasePageSwipeAsync(IJSRuntime js, string pageId)
            => js.InvokeVoidAsync("nortetixUI.releasePageSwipe", pageId);

        /// <summary>
        /// Creates the bootstrap.Toast for the element with the given options (animation,
        /// autohide, delay) and calls JsToastHidden(toastId) on the host once it is hidden. JS:
        /// nortetixUI.initializeToast.
        /// </summary>
        public static ValueTask InitializeToastAsync(IJSRuntime js, ElementReference toast, DotNetObjectReference<P11Toast> dotNetRef, string toastId, object options)
            => js.InvokeVoidAsync("nortetixUI.initializeToast", toast, dotNetRef, toastId, options);

        /// <summary>
        /// JS: nortetixUI.showToast.
        /// </summary>
        public static ValueTask ShowToastAsync(IJSRuntime js, ElementReference toast)
            => js.InvokeVoidAsync("nortetixUI.showToast", toast);

        /// <summary>
        /// Hides the toast; Bootstrap's hidden event then reports it back. JS:
        /// nortetixUI.hideToast.
        /// </summary>
        public static ValueTask HideToastAsync(IJSRuntime js, ElementReference toast)
            => js.InvokeVoidAsync("nortetixUI.hideToast", toast);

        /// <summary>
        /// Disposes the bootstrap.Toast and its listener; works by id when the element is already
        /// gone. JS: nortetixUI.disposeToast.
        /// </summary>
        public static ValueTask DisposeToastAsync(IJSRuntime js, ElementReference toast, string toastId)
            => js.InvokeVoidAsync("nortetixUI.disposeToast", toast, toastId);

        /// <summary>
        /// Bootstrap button class for a variant: btn-{colour} or btn-outline-{colour}. Solid and
        /// Filled are primary, Outline is outline-primary, None adds no colour, null is primary.
        /// asOutline turns filled colours into their outline form (for radio buttons, which fill
        /// when checked).
        /// </summary>
        internal static string GetButtonCssClass(ButtonVariant? variant, bool asOutline = false)
        {
            var name = variant switch
            {
                ButtonVariant.None => null,
                null or ButtonVariant.Solid or ButtonVariant.Filled => "primary",
                ButtonVariant.Outline => "outline-primary",
                // OutlineSuccess gives outline-success.
                _ => variant.ToString()!.Replace("Outline", "outline-").ToLowerInvariant(),
            };
            if (name is null) return "btn";
            if (asOutline && !name.StartsWith("outline-")) name = "outline-" + name;
            return "btn btn-" + name;
        }

        /// <summary>
        /// Bootstrap button size class: btn-sm, btn-lg, or none for Medium.
        /// </summary>
        internal static string? GetButtonSizeCssClass(Size size, string prefix = "btn") =>
            size switch { Size.Small => prefix + "-sm", Size.Large => prefix + "-lg", _ => null };

        /// <summary>
        /// The red configuration panel of the library's components (shown only while
        /// ShowDevelopmentErrors is true); built in its own region, so it needs no sequence numbers
        /// of the caller.
        /// </summary>
        internal static void BuildDevelopmentErrors(RenderTreeBuilder builder, string componentName, StringBuilder messages)
        {
            builder.OpenRegion(0);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger mt-2");
            builder.AddAttribute(2, "role", "alert");
            builder.AddMarkupContent(3, $"<h5 class=\"alert-heading\">{componentName} Configuration Error:</h5>");
            builder.OpenElement(4, "p");
            builder.AddAttribute(5, "style", "white-space: pre-line;");
            builder.AddContent(6, messages.ToString());
            builder.CloseElement();
            builder.AddMarkupContent(7, "<hr><p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
