using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading.Tasks;

namespace nortetix.UI
{
    /// <summary>
    /// A specialized page component for full-screen layers that support swipe-to-back gestures.
    /// Reports itself to IEventStateService for Z-Index management.
    /// </summary>
    [DynamicallyAccessedMembers(
        DynamicallyAccessedMemberTypes.All)]
    public partial class P11PageNative : ComponentBase, IAsyncDisposable
    {
        #region Parameters

        /// <summary>
        /// helper for JS interop
        /// </summary>
        [Inject]
		public IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Reference to the EventStateService
        /// </summary>
        [Inject]
        private IEventStateService EventStateService { get; set; }

        /// <summary>
        /// Title for the page in the header.
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// Content for the header.
        /// </summary>
        [Parameter]
        public RenderFragment HeaderContent { get; set; }

        /// <summary>
        /// Optional action-content for the right side of the mobile header (e.g., New Event, Edit).
        /// </summary>
        [Parameter]
        public RenderFragment HeaderAction { get; set; }

        /// <summary>
        /// Main content of the page.
        /// </summary>
        [Parameter]
        public RenderFragment? BodyContent { get; set; }

        /// <summary>
        /// Optional footer content.
        /// </summary>
        [Parameter]
        public RenderFragment? FooterContent { get; set; }

        /// <summary>
        /// Optional CSS class for the body container.
        /// </summary>
        [Parameter]
        public string? CssClassBody { get; set; }

        /// <summary>
        /// Optional CSS class for the footer container.
        /// </summary>
        [Parameter]
        public string? CssClassFooter { get; set; }

        /// <summary>
        /// Determines whether to show the internal native header. Set to false if using external page title/navigation.
        /// </summary>
        [Parameter]
        public bool ShowNativeHeader { get; set; } = true;

        /// <summary>
        /// Determines whether to show the separator line below the modal header. Defaults to true.
        /// </summary>
        [Parameter]
        public bool ShowHeaderSeparator { get; set; } = true;

        /// <summary>
        /// Aria-Label for accessibility.
        /// </summary>
        [Parameter]
        public string? AriaLabel { get; set; }

        /// <summary>
        /// Aria-Labelledby for accessibility.
        /// </summary>
        [Parameter]
        public string? AriaLabelledby { get; set; }

        /// <summary>
        /// Optional label for the close button (e.g. when using a back arrow).
        /// </summary>
        [Parameter]
        public string? CloseButtonText { get; set; }

        /// <summary>
        /// Invoked when the back/close action is triggered (e.g., swipe-back or close button).
        /// </summary>
        [Parameter]
        public EventCallback OnClose { get; set; }

        /// <summary>
        /// Determines whether detailed configuration errors are shown in the UI during development.
        /// Defaults to true as this component has external dependencies.
        /// </summary>
        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        /// <summary>
        /// The target platform style for the page.
        /// </summary>
        [Parameter]
        public NativeDevice NativeDevice { get; set; } = NativeDevice.WEB;

        /// <summary>
        /// Optional unique ID. If empty, an internal ID will be generated.
        /// </summary>
        [Parameter]
        public Guid Id { get; set; } = Guid.Empty;

        #endregion

        #region Private Fields

        /// <summary>
        /// Cached unique ID for the page (Layer-ID).
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Internal StringBuilder to accumulate all configuration errors.
        /// </summary>
        protected StringBuilder _configurationErrorMessages = new StringBuilder();

        /// <summary>
        /// Reference to the root container element.
        /// </summary>
        protected ElementReference _ref;

        /// <summary>
        /// Internal tracking for JS initialization (Swipe gestures).
        /// </summary>
        private bool _jsInitializedForCurrentSession;

        /// <summary>
        /// Reference to the .NET object for the swipe-back callback from JS.
        /// </summary>
        private DotNetObjectReference<P11PageNative>? _dotNetRef;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Determines if there are any configuration errors to display.
        /// </summary>
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        /// <summary>
        /// Computed ID for aria-labelledby binding.
        /// </summary>
        protected string ComputedAriaLabelledby => $"{_id}-title";

        #endregion

        #region Lifecycle Methods

        /// <summary>
        /// Runs once, so the layer ID is fixed from the first Id value; later changes to the Id
        /// parameter do not move the registered layer.
        /// </summary>
        protected override void OnInitialized()
        {
            _id = Id;
            // Subscribed here and removed in DisposeAsync; a page rendered before JS is ready sets
            // up swipe when this event fires.
            EventStateService.OnJsReady += HandleJsReady;
            EventStateService.OnCloseRequested += HandleCloseRequest;

            if (_id != Guid.Empty)
            {
                EventStateService.LogDebug("PageNative", "Initialized Page with Fixed ID: {0}", _id);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Validation uses the Id parameter, while the layer logic uses the cached _id.
            PerformValidation();

            // With an empty Id, the page still renders but registers under Guid.Empty, which
            // PerformValidation reports as an error.
            if (_id == Guid.Empty)
                return;

            await Task.CompletedTask;
        }

        /// <summary>
        /// On the first render only, waits 200 ms and then tries to set up swipe; HandleJsReady
        /// covers the case where JS is not ready yet.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Kürzere Wartezeit, da wir jetzt das JsReady-Event nutzen
                await Task.Delay(200);
                await InitializeSwipeInternal();
            }
        }

        #endregion

        #region Logic Methods

        /// <summary>
        /// Can run twice, once from the first render and once from OnJsReady, so RegisterLayer and
        /// InitPageSwipeAsync may be called again for the same ID.
        /// </summary>
        private async Task InitializeSwipeInternal()
        {
            // A null context means the element has not been rendered yet, so there is nothing for
            // JS to attach to.
            if (_ref.Context == null)
            {
                await EventStateService.LogDebugAsync("PageNative", "Container reference missing!");
                return;
            }

            try
            {
                // Set before the JS call, so a failed init still causes Release to be attempted
                // later on back or dispose.
                _jsInitializedForCurrentSession = true;

                // Register in EventStateService
                EventStateService.RegisterLayer(_id, UiLayerType.P11PageNative);

                // WICHTIG: Referenz erstellen und an JS übergeben
                var dotNetRef = _dotNetRef ??= DotNetObjectReference.Create(this);

                // Explicitly transfer stable ID
                await UiUtilities.InitPageSwipeAsync(this.JSRuntime, _ref, _id.ToString(), dotNetRef);

                // A second init hands JS the same DotNetObjectReference; DisposeAsync disposes it.
                await EventStateService.LogDebugAsync("PageNative", "InitPageSwipeAsync");
            }
            catch (Exception ex)
            {
                // Init errors are only logged; the page stays usable through its header buttons.
                await EventStateService.LogDebugAsync("PageNative", "Error", ex.Message);
            }
        }

        /// <summary>
        /// Handles the back action. Useful for using these pages in the standard .NET navigation,
        /// but without connection losses (notification to GlobalBackNavigationComponent).
        /// </summary>
        protected async Task HandleBackAction()
        {
            // 1. Zuerst JS-Logik für diese Seite freigeben
            await EventStateService.LogDebugAsync("PageNative", "Back action triggered. Releasing JS and notifying Navigation.");
            // Swipe listeners are released before notifying anyone, so a swipe cannot fire
            // CloseFromJS again while the close is in progress.
            if (_jsInitializedForCurrentSession)
            {
                await UiUtilities.ReleasePageSwipeAsync(this.JSRuntime, _id.ToString());
                _jsInitializedForCurrentSession = false;
            }

            // 2. SCHRITT: Optionen prüfen 
            // Wenn die Seite als eigenständige .NET-Komponente genutzt wird, wird OnClose übergeben
            // und die EventStateService.NotifyGlobalBackNavigationAsync() braucht nicht benutzt werden.
            if (OnClose.HasDelegate)
            {
                // When the parent supplies OnClose, it alone decides what closing means; the
                // global back navigation is skipped.
                await OnClose.InvokeAsync();
            }
            else
            {
                // WICHTIG: Die Wurzel des Schließ-Vorgangs an den Dienst melden. 
                // Der GlobalBackNavigationComponent fängt dies ab (CloseByEventService),
                // realisiert den .NET-Task-Rückruf (korrektes Ziel) und führt die korrekte Navigation aus. 
                // Dieser Schritt entkoppelt die Seite von der zentralen .NET-Logik!
                await EventStateService.NotifyGlobalBackNavigationAsync();
            }
        }

        /// <summary>
        /// Reacts to a global close command.
        /// </summary>
        /// <param name="id">The Layer ID to close</param>
        private async void HandleCloseRequest(Guid id)
        {
            // The global close request is broadcast to every page, so each page ignores IDs other
            // than its own. Subscribed in OnInitialized and removed in DisposeAsync.
            if (id == _id)
            {
                // Aufruf auf UI-Thread
                await InvokeAsync(HandleBackAction);
            }
        }

        /// <summary>
        /// Called from JavaScript when swipe-to-back is triggered.
        /// </summary>
        [JSInvokable]
        public async Task CloseFromJS()
        {
            // Swipe-back goes through the same path as the header buttons, so the release and
            // notify order is the same.
            await HandleBackAction();
        }

        /// <summary>
        /// Reaction to JS engine loading.
        /// </summary>
        private async void HandleJsReady()
        {
            // Use InvokeAsync to ensure we run on the correct Blazor Dispatcher thread
            await InvokeAsync(async () =>
            {
                // Late Initialization Check: Only if rendered
                if (_ref.Context != null)
                {
                    // Re-running init here assumes a page that already initialised tolerates a
                    // second registration for the same ID.
                    await InitializeSwipeInternal();
                    // Requests a render on the dispatcher after the late init.
                    StateHasChanged();
                }
            });
        }

        /// <summary>
        /// Modular architectural validation logic.
        /// </summary>
        private void PerformValidation()
        {
            // Cleared on each parameter set so messages do not accumulate across re-renders.
            _configurationErrorMessages.Clear();

            if (BodyContent == null)
            {
                _configurationErrorMessages.AppendLine("- 'BodyContent' is missing.");
            }

            // Checks the parameter rather than _id, matching what the caller passed in.
            if (Id == Guid.Empty)
            {
                _configurationErrorMessages.AppendLine("- Architecture: 'Id' is empty. Pages need a stable Guid for Layer-Registration.");
            }
        }

        /// <summary>
        /// Cleans up JS resources and DotNet references.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // The flag is captured and cleared first, so any back action that overlaps disposal
            // will not release the JS a second time.
            var wasInitialized = _jsInitializedForCurrentSession;
            _jsInitializedForCurrentSession = false;

            // Logging runs before unsubscribing; if it throws, the handlers and the layer stay
            // registered.
            await EventStateService.LogDebugAsync("PageNative", "DisposeAsync called for ID: {0}", _id);

            // Unregister events
            EventStateService.OnCloseRequested -= HandleCloseRequest;
            EventStateService.OnJsReady -= HandleJsReady;
            // The layer is always unregistered, even if swipe was never initialised.
            EventStateService.UnregisterLayer(_id);

            // Release JS listeners surgically
            try
            {
                // Only releases when init reached the JS step, so there is no release call for an
                // ID that JS never saw.
                if (wasInitialized)
                {
                    await UiUtilities.ReleasePageSwipeAsync(this.JSRuntime, _id.ToString());
                    await EventStateService.LogDebugAsync("PageNative", "JS Swipe listeners released for ID: {0}", _id);
                }
            }
            catch (Exception ex)
            {
                // Release can fail once the JS runtime is gone during teardown; the error is only
                // logged.
                await EventStateService.LogDebugAsync("PageNative", "DisposeAsync JS Release suppressed: {0}", ex.Message);
            }
            finally
            {
                // Already cleared above; this repeat keeps the flag false on every exit path.
                _jsInitializedForCurrentSession = false;
                _dotNetRef?.Dispose();
                _dotNetRef = null;
            }
        }

        #endregion
    }
}
