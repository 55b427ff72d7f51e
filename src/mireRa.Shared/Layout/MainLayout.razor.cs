/*
 * Root layout that wires native back-button handling and UI refresh to shared state services.
 * OnInitialized detects the platform, subscribes to app-state and event-state events and creates a
 * .NET reference to itself; the first render then initializes the event service and passes that
 * reference to the platform's native navigation registration. A back press first tries to close
 * the top layer, otherwise navigates back, or on the root page requires a second press within two
 * seconds to exit. Dispose removes the same subscriptions and releases the reference.
 */
using Extensions.Services.AppState;
using Extensions.Services.Platform;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Services.Platform;
using pE.Utility;

namespace mireRa.Shared.Layout {
    public partial class MainLayout : LayoutComponentBase, IDisposable {
        /// <summary>
        /// Nullable: OnInitialized and Dispose check it, but OnAfterRenderAsync and
        /// HandleNativeBack dereference it with ! and rely on it being registered.
        /// </summary>
        [Inject] private nortetix.UI.Services.IEventStateService? _eventState { get; set; }
        [Inject] private NavigationManager Navigation { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private IPlatform _platform { get; set; } = null!;
        [Inject] private IToastService? _toastService { get; set; }
        [Inject] private IThemeService ThemeService { get; set; } = null!;
        [Inject] private IAppState _appState { get; set; } = null!;
        /// <summary>
        /// Created in OnInitialized, handed to the platform on first render and released in
        /// Dispose.
        /// </summary>
        private DotNetObjectReference<MainLayout>? _dotNetRef;
        /// <summary>
        /// Null means no exit press is pending; it is reset whenever a back press is consumed by
        /// closing a layer or by navigating.
        /// </summary>
        private DateTime? _lastBackPressTime; // Son geri basma zamanı
        private bool _isNative;
        private PLATFORMS _currentPlatform;
        private NativeDevice device;

        protected override void OnInitialized() {
            _currentPlatform = _platform.GetCurrPlatform();
            // Android and iOS map to their own device values; every other platform falls back to
            // WEB.
            device = _currentPlatform == PLATFORMS.Android
                ? NativeDevice.ANDROID
                : _currentPlatform == PLATFORMS.IOS ? NativeDevice.IPHONE : NativeDevice.WEB;
            _isNative = _currentPlatform == PLATFORMS.Android || _currentPlatform == PLATFORMS.IOS;

            // Every app-state change re-renders the layout; the matching unsubscribe in Dispose
            // stops state from calling into a disposed layout.
            _appState.OnChange += HandleStateChange;
            if (_eventState != null) {
                _eventState.OnStackChanged += HandleModalStackChanged;
                _eventState.OnGlobalBackNavigationRequested += HandleIOSGlobalBack;
            }

            // Created here so it already exists when OnAfterRenderAsync passes it to the platform.
            _dotNetRef = DotNetObjectReference.Create(this);

            // Example: on iPhone the variable becomes 20px, on Android and web 0px, set on :root
            // for the whole page.
            int footerHeightFix = device == NativeDevice.IPHONE ? 20 : 0;
            ThemeService.SetScopedVariables(":root", new Dictionary<string, string> {
                { "--nortetix-height-footer-fix", $"{footerHeightFix}px" }
            });

            _appState.Log($"[MainLayout OnInitialized] _currentPlatform: {_currentPlatform}, is native: {_isNative}");
        }

        protected override async Task OnAfterRenderAsync(bool firstRender) {
            // Runs only on the first render, so the event service and native bridge are set up
            // once per layout instance.
            if (firstRender) {
                try {
                    // Only the concrete EventStateService receives the NavigationManager; other
                    // implementations skip this step.
                    if (_eventState is EventStateService eventStateService) {
                        eventStateService.SetNavigationManager(Navigation);
                    }
                    // If _eventState was not injected this throws, and the catch below logs it and
                    // skips every remaining step.
                    await _eventState!.SetDebugModeAsync(false);
                    await _eventState.InitializeAsync(device);
                    await _appState.Log("[MainLayout OnAfterRenderAsync] First render: NORTETIX & Native Bridge registering.");
                    await _platform.RegisterNativeNavigationAsync(_dotNetRef);
                    await _appState.Log("[MainLayout OnAfterRenderAsync] First render completed successfully.");
                } catch (Exception ex) {
                    // Only the message is logged; a failure before RegisterNativeNavigationAsync
                    // leaves the native bridge unregistered.
                    await _appState.Error("[MainLayout OnAfterRenderAsync] CRITICAL: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// async void because it is attached to a void-returning event; exceptions here are not
        /// seen by the event raiser.
        /// </summary>
        private async void HandleModalStackChanged() {
            await _appState.Log("[MainLayout HandleModalStackChanged] Modal stack changed.");
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Callable from JS by this name through the registered reference; canGoBack is passed on
        /// to ProcessGlobalBackLogic.
        /// </summary>
        [JSInvokable("HandleNativeBack")]
        public async Task HandleNativeBack(bool canGoBack) {
            // Every native back press is answered at least 150 ms late because of this fixed wait.
            await Task.Delay(150);
            // A closed top layer consumes the press, and clearing the timestamp makes the next
            // press start a fresh exit sequence.
            bool wasModalClosed = await _eventState!.TryCloseTopLayerAsync();
            await _appState.Log($"[MainLayout HandleNativeBack] Was modal closed: {wasModalClosed}");
            if (wasModalClosed) {
                _lastBackPressTime = null;
                return;
            }
            await ProcessGlobalBackLogic(canGoBack);
        }

        private async Task ProcessGlobalBackLogic(bool canGoBack) {
            bool isRootPage = _appState.IsRootPageLoaded;
            await _appState.Log($"[MainLayout ProcessGlobalBackLogic] Is root page: {isRootPage}");

            // Off the root page: go back in history when allowed, otherwise go to "/", and cancel
            // any pending exit press.
            if (!isRootPage) {
                if (canGoBack) {
                    await _platform.NavigateBackAsync();
                } else {
                    Navigation.NavigateTo("/");
                }
                _lastBackPressTime = null;
                return;
            }

            DateTime now = DateTime.Now;
            // Example: presses at 10.0 s and 11.5 s are 1500 ms apart, under 2000, so the app
            // exits; at 10.0 s and 12.5 s the second press only restarts the window. DateTime.Now
            // is local time, so a clock change between presses shifts the gap.
            if (_lastBackPressTime.HasValue && (now - _lastBackPressTime.Value).TotalMilliseconds < 2000) {
                await _platform.ExitAppAsync();
                return;
            }

            // The first press, or one after the window lapsed, arms the timer and shows a 5000 ms
            // toast at the bottom center with texts passed through T.
            _lastBackPressTime = now;
            await _toastService!.ShowInfoAsync(_appState.T("Press back again to exit the app."), _appState.T("Exit"), 5000, true, ToastPosition.BottomCenter);
        }

        /// <summary>
        /// Skips the top-layer check and always passes canGoBack as true, so off the root page it
        /// always calls NavigateBackAsync.
        /// </summary>
        private async Task HandleIOSGlobalBack() {
            await _appState.Log("[MainLayout HandleIOSGlobalBack] NORTETIX event _eventState!.OnGlobalBackNavigationRequested");
            await ProcessGlobalBackLogic(true);
        }

        /// <summary>
        /// Removes exactly the three handlers added in OnInitialized; the Log call is not awaited,
        /// and cleanup errors are logged rather than thrown.
        /// </summary>
        public void Dispose() {
            _appState.Log("[MainLayout Dispose] Dispose started. Cleaning up event subscriptions.");
            try {
                _appState.OnChange -= HandleStateChange;
                if (_eventState != null) {
                    _eventState.OnStackChanged -= HandleModalStackChanged;
                    _eventState.OnGlobalBackNavigationRequested -= HandleIOSGlobalBack;
                }
                // Nulling after disposal makes a repeated Dispose skip this step.
                _dotNetRef?.Dispose();
                _dotNetRef = null;
            } catch (Exception e) {
                _appState.Error("[MainLayout Dispose] ERROR: " + e.Message);
            }
        }

        /// <summary>
        /// InvokeAsync moves the re-render onto the renderer's context; its task is not awaited.
        /// </summary>
        private void HandleStateChange() {
            InvokeAsync(StateHasChanged);
        }
    }
}
