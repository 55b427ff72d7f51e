using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Text;
using System.Threading.Tasks;

namespace nortetix.UI
{
    /// <summary>
    /// View-logic for the native overlay/modal container.
    /// Handles the logical open/close state and click-outside detection.
    /// </summary>
    public partial class P11OverlayNative : ComponentBase, IAsyncDisposable
    {
        #region Parameters

        /// <summary>
        /// helper for JS interop
        /// </summary>
        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Controls the visibility of the overlay (Bindable).
        /// </summary>
        [Parameter]
        public bool Visible { get; set; }

        /// <summary>
        /// EventCallback to update the visibility binding.
        /// </summary>
        [Parameter]
        public EventCallback<bool> VisibleChanged { get; set; }

        /// <summary>
        /// Invoked when the overlay is closed by the user (e.g. Escape key or backdrop click).
        /// </summary>
        [Parameter]
        public EventCallback OnClose { get; set; }

        /// <summary>
        /// Optional title for the overlay header.
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// The content of the overlay container.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Determines whether to show the close button in the header. Defaults to true.
        /// </summary>
        [Parameter]
        public bool ShowCloseButton { get; set; } = true;

        /// <summary>
        /// Determines whether to show the separator line below the modal header. Defaults to true.
        /// </summary>
        [Parameter]
        public bool ShowHeaderSeparator { get; set; } = true;

        /// <summary>
        /// Optional Cascading CSS class for the Header
        /// </summary>
        [Parameter]
        public string? CssClassHeader { get; set; }

        /// <summary>
        /// Optional Cascading CSS class for the Content
        /// </summary>
        [Parameter]
        public string? CssClassContent { get; set; }

        /// <summary>
        /// Optional label for the close button.
        /// </summary>
        [Parameter]
        public string? CloseButtonText { get; set; }

        /// <summary>
        /// Optional CSS class for the close button icon.
        /// Falls back to "bi bi-arrow-left" on Android.
        /// </summary>
        [Parameter]
        public string? CloseButtonIconCss { get; set; }

        /// <summary>
        /// Determines whether detailed configuration errors are shown in the UI during development.
        /// Defaults to true as this component has external dependencies.
        /// </summary>
        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        /// <summary>
        /// The target platform style for the overlay.
        /// </summary>
        [Parameter]
        public NativeDevice NativeDevice { get; set; } = NativeDevice.WEB;

        /// <summary>
        /// Optional unique ID. If empty, an internal ID will be generated and used.
        /// </summary>
        [Parameter]
        public Guid Id { get; set; } = Guid.Empty;

        #endregion

        #region Private Fields

        /// <summary>
        /// Internal unique identifier used when Id parameter is empty.
        /// </summary>
        private Guid _internalId = Guid.NewGuid();

        /// <summary>
        /// Internal StringBuilder to accumulate all configuration errors.
        /// </summary>
        protected StringBuilder _configurationErrorMessages = new StringBuilder();

        /// <summary>
        /// Reference to the overlay container element.
        /// </summary>
        protected ElementReference OverlayReference;

        /// <summary>
        /// Reference to the .NET object for JS interop callbacks.
        /// </summary>
        private DotNetObjectReference<P11OverlayNative>? _dotNetRef;

        /// <summary>
        /// Internal tracking for visibility state changes to detect transitions.
        /// </summary>
        private bool _previousVisible;

        #endregion

        #region Protected Properties

        /// <summary>
        /// The UI identifier used in the DOM.
        /// </summary>
        protected string OverlayId => Id != Guid.Empty ? Id.ToString() : $"p11overlay_{_internalId}";

        /// <summary>
        /// Determines if there are any configuration errors to display.
        /// </summary>
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        #endregion

        #region Lifecycle Methods

        /// <summary>
        /// Runs on every parameter update, so the error list is rebuilt from scratch each time and
        /// a fixed configuration clears the red alert on the next render.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Without this clear, the same message would be appended again on each parent
            // re-render.
            _configurationErrorMessages.Clear();

            if (ChildContent == null)
            {
                _configurationErrorMessages.AppendLine("'ChildContent' is missing. The overlay has no content to display.");
            }
        }

        /// <summary>
        /// The fade-in only fires on a false-to-true transition of Visible, so re-renders while
        /// already open do not restart the animation.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Created once on the first render and disposed in DisposeAsync; it is not passed
                // to JS anywhere in this class.
                _dotNetRef = DotNetObjectReference.Create(this);
            }

            // Trigger fade-in animation when becoming visible
            if (Visible && !_previousVisible)
            {
                // OverlayReference is only bound after the markup inside "if (Visible)" has
                // rendered, which is why this runs after render rather than in OnParametersSet.
                await UiUtilities.ShowSimpleOverlay(JSRuntime, OverlayReference, true);
            }

            // Recorded after the check so that closing (Visible false) re-arms the fade-in for the
            // next open.
            _previousVisible = Visible;
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Handles keyboard events on the component.
        /// </summary>
        protected async Task HandleKeyDown(KeyboardEventArgs e)
        {
            // Only fires when focus is inside the wrapper, which has tabindex -1 so it can receive
            // key events; the global path is HandleEscapeKey.
            if (e.Key == "Escape")
            {
                // Shares the full close sequence with the backdrop and header buttons, so
                // VisibleChanged and OnClose fire the same way for every close route.
                await CloseOverlay();
            }
        }

        /// <summary>
        /// JS Interop callback when Escape key is pressed globally.
        /// </summary>
        [JSInvokable("HandleEscapeKey")]
        public async Task HandleEscapeKey()
        {
            await CloseOverlay();
        }

        /// <summary>
        /// Orchestrates the closing process: Animation -> Callback -> Binding.
        /// </summary>
        private async Task CloseOverlay()
        {
            // 1. Trigger fade-out animation
            await UiUtilities.HideSimpleOverlay(JSRuntime, OverlayId);

            // 2. Update local state
            Visible = false;

            // 3. Notify parent about state change
            await VisibleChanged.InvokeAsync(false);

            // 4. Notify parent about action
            await OnClose.InvokeAsync();

            // 5. Force UI update to remove the component from DOM
            StateHasChanged();
        }

        /// <summary>
        /// Callback for clicks outside the overlay (triggered by JS observer).
        /// </summary>
        [JSInvokable("HandleOutsideClick")]
        public async Task HandleOutsideClick()
        {
            // Usually we want overlays to stay until the user press Escape or the Close button.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns the platform-specific CSS class.
        /// </summary>
        private string GetPlatformClass()
        {
            // Anything outside the three named platforms, including WEB, gets the web style,
            // matching the default header branch in the markup.
            return NativeDevice switch
            {
                NativeDevice.IPHONE => "nortetix-overlay-ios",
                NativeDevice.ANDROID => "nortetix-overlay-android",
                NativeDevice.MAC => "nortetix-overlay-mac",
                _ => "nortetix-overlay-web"
            };
        }

        /// <summary>
        /// Cleans up JS resources and DotNet references.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // JS calls can fail here once the circuit or page is already gone, so errors are
            // swallowed and the reference is still released.
            try
            {
                // Only a visible overlay has something to fade out; a hidden one skips the JS call
                // entirely.
                if (Visible)
                {
                    await UiUtilities.HideSimpleOverlay(JSRuntime, OverlayId);
                }
            }
            catch (Exception)
            {
                // Ignore JS errors during disposal
            }
            finally
            {
                // Nulled after disposing so a second DisposeAsync call does nothing.
                _dotNetRef?.Dispose();
                _dotNetRef = null;
            }
        }

        #endregion
    }
}
