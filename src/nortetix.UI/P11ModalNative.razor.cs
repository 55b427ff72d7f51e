/*
 * Renders a platform-styled modal only while Visible is true, and keeps a layer registered in
 * IEventStateService while it is open. OnParametersSet syncs the registration with Visible, and
 * OnAfterRenderAsync runs the JS fade-in once per opening. CloseAsync is reached from the header
 * button, the backdrop, Escape or a matching close request; it fades out, clears Visible,
 * unregisters and notifies the parent. The layer id comes from Id, or from a new Guid, and is
 * fixed in OnInitialized. DisposeAsync drops the subscription and the registration, and fades out
 * a modal that is still visible.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI.Services;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// A modal dialog with a platform-styled header (iPhone/Android back button, Mac close dot,
    /// Web close button), fading in and out like P11OverlayNative. While visible it is registered
    /// as a layer in IEventStateService, so the native back button (TryCloseTopLayerAsync) closes
    /// it. Closing by button, backdrop, Escape or back sets Visible false through VisibleChanged,
    /// then raises OnClose.
    /// </summary>
    public class P11ModalNative : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Layer id and element id for the lifetime of this instance.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Mirrors Visible after each sync, so register and unregister each run once per opening
        /// and closing.
        /// </summary>
        private bool _isRegistered;
        /// <summary>
        /// True once the fade-in has run for the current opening.
        /// </summary>
        private bool _isShown;
        /// <summary>
        /// The wrapper element, captured during render and handed to the fade-in.
        /// </summary>
        protected ElementReference _ref;
        protected StringBuilder _configurationErrorMessages = new();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IEventStateService EventStateService { get; set; }

        /// <summary>
        /// Stable layer id; read once on initialisation.
        /// </summary>
        [Parameter]
        public Guid Id { get; set; }

        [Parameter]
        public bool Visible { get; set; }

        [Parameter]
        public EventCallback<bool> VisibleChanged { get; set; }

        [Parameter]
        public EventCallback OnClose { get; set; }

        [Parameter]
        public NativeDevice NativeDevice { get; set; } = NativeDevice.WEB;

        [Parameter]
        public RenderFragment HeaderContent { get; set; }

        [Parameter]
        public RenderFragment BodyContent { get; set; }

        /// <summary>
        /// Optional; an empty fragment leaves no footer space.
        /// </summary>
        [Parameter]
        public RenderFragment FooterContent { get; set; }

        [Parameter]
        public bool ShowHeaderSeparator { get; set; } = true;

        /// <summary>
        /// Text next to the iPhone back chevron.
        /// </summary>
        [Parameter]
        public string? CloseButtonText { get; set; }

        /// <summary>
        /// Icon of the iPhone/Android back button; defaults to bi-chevron-left / bi-arrow-left.
        /// </summary>
        [Parameter]
        public string? CloseButtonIconCss { get; set; }

        /// <summary>
        /// Id of the element (usually in HeaderContent) that names the dialog.
        /// </summary>
        [Parameter]
        public string AriaLabelledby { get; set; }

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        /// <summary>
        /// Used as the wrapper's HTML id, and again to find the wrapper for the fade-out.
        /// </summary>
        private string ElementId => $"p11modal_{_id}";

        protected override void OnInitialized()
        {
            // An empty Id gets a fresh Guid that differs for every instance, which is why
            // OnParametersSet reports it.
            _id = Id != Guid.Empty ? Id : Guid.NewGuid();
            EventStateService.OnCloseRequested += HandleCloseRequest;
        }

        protected override void OnParametersSet()
        {
            _configurationErrorMessages.Clear();
            if (BodyContent is null)
            {
                _configurationErrorMessages.AppendLine("- 'BodyContent' is missing.");
            }
            if (Id == Guid.Empty)
            {
                _configurationErrorMessages.AppendLine("- Architecture: 'Id' is empty. Modals need a stable Guid for Layer-Registration.");
            }
            // Runs after each parameter set, so a parent that opens or closes through Visible also
            // registers or unregisters the layer.
            UpdateLayerRegistration();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Fades in once per opening; the wrapper exists only while Visible.
            if (Visible && !_isShown)
            {
                // Set before the await, so a render during the JS call does not start a second
                // fade-in.
                _isShown = true;
                await UiUtilities.ShowSimpleOverlay(JSRuntime, _ref, true);
            }
            else if (!Visible)
            {
                // Reset while hidden, so the next opening fades in again.
                _isShown = false;
            }
        }

        private void UpdateLayerRegistration()
        {
            // Example: Visible true on two parameter sets registers once; turning it false
            // unregisters once; a further false does nothing.
            if (Visible && !_isRegistered)
            {
                EventStateService.RegisterLayer(_id, UiLayerType.P11ModalNative);
            }
            else if (!Visible && _isRegistered)
            {
                EventStateService.UnregisterLayer(_id);
            }
            // Assigned after both branches, so the flag equals Visible when the method ends.
            _isRegistered = Visible;
        }

        private async Task CloseAsync()
        {
            // Closing twice, such as by backdrop and then Escape, does nothing the second time.
            if (!Visible) return;
            // The fade-out finds the wrapper by id while it is still rendered; setting Visible
            // false afterwards makes the next render drop it.
            await UiUtilities.HideSimpleOverlay(JSRuntime, ElementId);
            Visible = false;
            // Unregistered here at once, instead of waiting for the parent to pass Visible back.
            UpdateLayerRegistration();
            // The parent learns of the new Visible first, then gets OnClose.
            await VisibleChanged.InvokeAsync(false);
            await OnClose.InvokeAsync();
            // Renders the hidden state even when the parent does not re-render.
            StateHasChanged();
        }

        /// <summary>
        /// The close request goes to every layer; only the one with this id closes.
        /// </summary>
        private void HandleCloseRequest(Guid id)
        {
            if (id == _id)
            {
                // Switches to the renderer before closing; the raiser does not await the task.
                _ = InvokeAsync(CloseAsync);
            }
        }

        /// <summary>
        /// Only Escape closes; every other key is ignored.
        /// </summary>
        private Task HandleKeyDown(KeyboardEventArgs e) => e.Key == "Escape" ? CloseAsync() : Task.CompletedTask;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A hidden modal renders nothing, development errors included.
            if (!Visible) return;

            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                // The warnings render before the wrapper, outside the dialog.
                UiUtilities.BuildDevelopmentErrors(builder, nameof(P11ModalNative), _configurationErrorMessages);
            }

            // Shared by the backdrop and every platform's close button.
            var closeCallback = EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync);
            // Any device other than the three named ones uses the web styles.
            string platformClass = NativeDevice switch
            {
                NativeDevice.IPHONE => "nortetix-overlay-ios",
                NativeDevice.ANDROID => "nortetix-overlay-android",
                NativeDevice.MAC => "nortetix-overlay-mac",
                _ => "nortetix-overlay-web",
            };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "nortetix-overlay-wrapper " + platformClass);
            builder.AddAttribute(2, "id", ElementId);
            builder.AddAttribute(3, "tabindex", "-1");
            builder.AddAttribute(4, "role", "dialog");
            builder.AddAttribute(5, "aria-modal", "true");
            builder.AddAttribute(6, "aria-labelledby", AriaLabelledby);
            builder.AddAttribute(7, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            builder.AddElementReferenceCapture(8, element => _ref = element);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "nortetix-overlay-backdrop");
            // A click on the backdrop closes the modal.
            builder.AddAttribute(11, "onclick", closeCallback);
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "nortetix-overlay-container");

            builder.OpenElement(14, "div");
            // The separator class is added only when ShowHeaderSeparator is on.
            builder.AddAttribute(15, "class", $"modal-header nortetix-native-header {(ShowHeaderSeparator ? "nortetix-header-separator " : "")}nortetix-sticky-header");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "nortetix-header-left");
            switch (NativeDevice)
            {
                // iPhone and Android share the back button; only the default icon and the iPhone
                // text differ.
                case NativeDevice.IPHONE:
                case NativeDevice.ANDROID:
                    builder.OpenElement(18, "button");
                    builder.AddAttribute(19, "type", "button");
                    builder.AddAttribute(20, "class", "nortetix-btn-native-mobile");
                    builder.AddAttribute(21, "aria-label", "Back");
                    builder.AddAttribute(22, "onclick", closeCallback);
                    builder.OpenElement(23, "i");
                    // CloseButtonIconCss takes precedence over the platform default.
                    builder.AddAttribute(24, "class", CloseButtonIconCss ?? (NativeDevice == NativeDevice.IPHONE ? "bi bi-chevron-left" : "bi bi-arrow-left"));
                    builder.AddAttribute(25, "aria-hidden", "true");
                    builder.CloseElement();
                    // The text appears only on iPhone, and only when it is not empty.
                    if (NativeDevice == NativeDevice.IPHONE && !string.IsNullOrEmpty(CloseButtonText))
                    {
                        builder.OpenElement(26, "span");
                        builder.AddAttribute(27, "class", "nortetix-btn-text");
                        builder.AddContent(28, CloseButtonText);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    break;
                case NativeDevice.MAC:
                    // This style belongs to the left header div, so it must stay ahead of the
                    // buttons added to that div.
                    builder.AddAttribute(29, "style", "flex: 0 0 auto; gap: 8px; margin-right: 10px;");
                    builder.OpenElement(30, "button");
                    builder.AddAttribute(31, "type", "button");
                    builder.AddAttribute(32, "class", "nortetix-btn-native-mac nortetix-mac-red");
                    builder.AddAttribute(33, "aria-label", "Close");
                    builder.AddAttribute(34, "onclick", closeCallback);
                    builder.CloseElement();
                    // Two dots drawn only for the look and hidden from screen readers; only the
                    // red dot closes.
                    builder.AddMarkupContent(35, "<div class=\"nortetix-btn-native-mac nortetix-mac-disabled\" aria-hidden=\"true\"></div><div class=\"nortetix-btn-native-mac nortetix-mac-disabled\" aria-hidden=\"true\"></div>");
                    break;
            }
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "nortetix-header-center");
            // A null style is left out, so only Mac changes the centre layout.
            builder.AddAttribute(38, "style", NativeDevice == NativeDevice.MAC ? "justify-content: flex-start; flex: 1;" : null);
            builder.AddContent(39, HeaderContent);
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "nortetix-header-right");
            // Only Web gets a close button on the right; the other platforms close from the left
            // side.
            if (NativeDevice == NativeDevice.WEB)
            {
                builder.OpenElement(42, "button");
                builder.AddAttribute(43, "type", "button");
                builder.AddAttribute(44, "class", "btn-close btn-close-white");
                builder.AddAttribute(45, "aria-label", "Close");
                builder.AddAttribute(46, "onclick", closeCallback);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "nortetix-overlay-body");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "nortetix-overlay-scroll-container");
            builder.AddContent(51, BodyContent);
            builder.CloseElement();
            builder.CloseElement();

            // With no FooterContent, no footer div is rendered.
            if (FooterContent is not null)
            {
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "nortetix-modal-native-footer");
                builder.AddContent(54, FooterContent);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        public async ValueTask DisposeAsync()
        {
            // Unsubscribed first, so no close request reaches a disposed component.
            EventStateService.OnCloseRequested -= HandleCloseRequest;
            // The layer is removed even if the parent never set Visible false.
            if (_isRegistered)
            {
                EventStateService.UnregisterLayer(_id);
                _isRegistered = false;
            }
            try
            {
                // The fade-out runs only for a modal that is still on screen.
                if (Visible)
                {
                    await UiUtilities.HideSimpleOverlay(JSRuntime, ElementId);
                }
            }
            catch (Exception)
            {
                // The JS runtime may already be gone during teardown.
            }
        }
    }
}
