/*
 * Displays toast notifications raised through IToastService. Each request becomes a ToastInstance,
 * added to both the active and the pending lists before a re-render. After rendering, each pending
 * toast whose element has been captured is initialised and shown through UiUtilities JS helpers,
 * which receive a DotNetObjectReference and the toast's id. The list entry is removed when
 * JsToastHidden is called with that id, so DismissToast and the size cap only ask JS to hide a
 * toast. Every toast shares one container whose position comes from the latest request.
 * DisposeAsync unsubscribes, releases the reference and disposes the JS side of each captured
 * toast.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using nortetix.UI.Models;
using nortetix.UI.Services;

namespace nortetix.UI
{
    /// <summary>
    /// A component for displaying toast notifications.
    /// </summary>
    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)]
    public class P11Toast : ComponentBase, IAsyncDisposable
    {
        [Inject] private IEventStateService EventStateService { get; set; } = default!;
        [Inject] private IToastService ToastService { get; set; } = default!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

        /// <summary>
        /// This reference is created in OnInitialized and handed to JS on each initialisation, and
        /// DisposeAsync releases it.
        /// </summary>
        private DotNetObjectReference<P11Toast>? _dotNetRef;

        /// <summary>
        /// Each request overwrites this, and it positions the single container, so a new position
        /// moves every visible toast.
        /// </summary>
        private ToastPosition _currentPosition = ToastPosition.BottomEnd;
        /// <summary>
        /// The render loop reads this list, and each entry's ElementRef is filled in by the element
        /// capture during rendering.
        /// </summary>
        protected List<ToastInstance> _activeToasts = new List<ToastInstance>();
        /// <summary>
        /// A toast stays here until its JS setup either succeeds or fails. One whose element has
        /// not been captured yet waits for a later render.
        /// </summary>
        private List<ToastInstance> _pendingJsInitToasts = new List<ToastInstance>();
        /// <summary>
        /// At the cap the oldest toast is only asked to hide and the new one is still added, so the
        /// list can briefly hold six entries.
        /// </summary>
        private const int MaxToasts = 5;

        protected override void OnInitialized()
        {
            ToastService.ShowToastRequested += OnShowToastRequested;
            _dotNetRef = DotNetObjectReference.Create(this);
        }

        /// <summary>
        /// The event may be raised outside the renderer's context, which is why StateHasChanged is
        /// dispatched through InvokeAsync.
        /// </summary>
        private async Task OnShowToastRequested(ToastRequest request)
        {
            try
            {
                if (_currentPosition != request.Position)
                {
                    _currentPosition = request.Position;
                    // The container is re-rendered at the new position before the new toast joins
                    // it.
                    await InvokeAsync(StateHasChanged);
                }

                if (_activeToasts.Count >= MaxToasts)
                {
                    // The oldest toast is the one with the earliest Timestamp. It leaves
                    // _activeToasts only when JsToastHidden reports it hidden.
                    var oldestToast = _activeToasts.OrderBy(t => t.Timestamp).FirstOrDefault();
                    if (oldestToast != null)
                    {
                        await UiUtilities.HideToastAsync(JSRuntime, oldestToast.ElementRef);
                    }
                }

                var toastInstance = new ToastInstance
                {
                    Id = request.Id,
                    Title = request.Title,
                    Message = request.Message,
                    Type = request.Type,
                    DurationMs = request.DurationMs,
                    IsDismissible = request.IsDismissible,
                    CustomContent = request.CustomContent, // Übernehmen
                    AriaLiveMode = request.AriaLiveMode,   // Übernehmen
                    Timestamp = DateTime.UtcNow,
                    Position = request.Position
                };
                _activeToasts.Add(toastInstance);
                _pendingJsInitToasts.Add(toastInstance);
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                // Any failure here is logged and the request is dropped.
                Console.Error.WriteLine($"[P11Toast] Error adding toast: {ex.Message}");
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (_pendingJsInitToasts.Count == 0) return;

            // The loop removes items from _pendingJsInitToasts, so it iterates over a copy.
            var toInit = _pendingJsInitToasts.ToList();
            await Task.Yield();

            foreach (var toast in toInit)
            {
                // A default ElementReference has no Context, which means the element has not been
                // captured yet.
                if (toast.ElementRef.Context != null)
                {
                    try
                    {
                        // Autohide for every toast with a non-zero duration, with a close button
                        // or without. A duration of 0 means no autohide; the 60000 ms delay is then
                        // only a value passed to Bootstrap.
                        var options = new
                        {
                            animation = false,
                            autohide = toast.DurationMs != 0,
                            delay = toast.DurationMs == 0 ? 60000 : toast.DurationMs
                        };
                        // For example, DurationMs 5000 gives autohide true with a delay of 5000.
                        // The id string is what JS later passes back to JsToastHidden.
                        await UiUtilities.InitializeToastAsync(JSRuntime, toast.ElementRef, _dotNetRef!, toast.Id.ToString(), options);
                        await UiUtilities.ShowToastAsync(JSRuntime, toast.ElementRef);
                        // A toast is removed from the pending list only after both the initialise
                        // and the show calls succeed.
                        _pendingJsInitToasts.Remove(toast);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine($"[P11Toast] Error showing toast: {ex.Message}");
                        // A toast that JS set up before the failure is disposed by its id; the
                        // failure may be in JS itself, so a failing dispose is let go.
                        try { await UiUtilities.DisposeToastAsync(JSRuntime, toast.ElementRef, toast.Id.ToString()); } catch (JSException) { }
                        // Removing the toast from both lists and re-rendering takes a failed
                        // toast's element out of the page.
                        _activeToasts.Remove(toast);
                        _pendingJsInitToasts.Remove(toast);
                        await InvokeAsync(StateHasChanged);
                    }
                }
            }
        }

        /// <summary>
        /// This is the name JS calls back when a toast has hidden. An id that won't parse, or that
        /// matches no active toast, is ignored.
        /// </summary>
        [JSInvokable("JsToastHidden")]
        public async Task JsToastHidden(string toastId)
        {
            if (Guid.TryParse(toastId, out Guid id))
            {
                var toastToRemove = _activeToasts.FirstOrDefault(t => t.Id == id);
                if (toastToRemove != null)
                {
                    // The JS resources are disposed before the entry is dropped from the list and
                    // re-rendered.
                    await UiUtilities.DisposeToastAsync(JSRuntime, toastToRemove.ElementRef, toastId);
                    _activeToasts.Remove(toastToRemove);
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        /// <summary>
        /// This only asks JS to hide the toast, and it does nothing for an unknown id or a toast
        /// whose element has not been captured.
        /// </summary>
        public async Task DismissToast(Guid id)
        {
            var toastToHide = _activeToasts.FirstOrDefault(t => t.Id == id);
            if (toastToHide != null && toastToHide.ElementRef.Context != null)
            {
                await UiUtilities.HideToastAsync(JSRuntime, toastToHide.ElementRef);
            }
        }

        /// <summary>
        /// BottomEnd and any value not listed fall through to "bottom-0 end-0".
        /// </summary>
        protected string GetPositionCssClass() => _currentPosition switch
        {
            ToastPosition.TopStart => "top-0 start-0",
            ToastPosition.TopCenter => "top-0 start-50 translate-middle-x",
            ToastPosition.TopEnd => "top-0 end-0",
            ToastPosition.MiddleStart => "top-50 start-0 translate-middle-y",
            ToastPosition.MiddleCenter => "top-50 start-50 translate-middle",
            ToastPosition.MiddleEnd => "top-50 end-0 translate-middle-y",
            ToastPosition.BottomStart => "bottom-0 start-0",
            ToastPosition.BottomCenter => "bottom-0 start-50 translate-middle-x",
            _ => "bottom-0 end-0"
        };

        /// <summary>
        /// The result completes the text-bg-* class. Error maps to "danger", and any type not
        /// listed maps to "secondary".
        /// </summary>
        protected string GetTypeCssClass(ToastType type) => type switch
        {
            ToastType.Info => "info",
            ToastType.Success => "success",
            ToastType.Warning => "warning",
            ToastType.Error => "danger",
            _ => "secondary"
        };

        public async ValueTask DisposeAsync()
        {
            // Unsubscribing first keeps new requests from adding toasts during cleanup.
            ToastService.ShowToastRequested -= OnShowToastRequested;
            await EventStateService.LogDebugAsync(nameof(P11Toast), "DisposeAsync called. Cleaning up {0} active toasts.", _activeToasts.Count);

            _pendingJsInitToasts.Clear();

            if (_dotNetRef != null)
            {
                // Once the reference is disposed, JS calls through it no longer reach this
                // instance.
                _dotNetRef.Dispose();
                _dotNetRef = null;
            }

            var disposeTasks = new List<ValueTask>();
            // Only toasts whose element was captured have JS resources to dispose.
            foreach (var toast in _activeToasts.ToList())
            {
                if (toast.ElementRef.Context != null)
                {
                    disposeTasks.Add(UiUtilities.DisposeToastAsync(JSRuntime, toast.ElementRef, toast.Id.ToString()));
                }
            }

            try
            {
                if (disposeTasks.Count > 0)
                {
                    // The ValueTasks are converted to Tasks so they can be awaited together with
                    // WhenAll, each exactly once.
                    await Task.WhenAll(disposeTasks.Select(v => v.AsTask()));
                    await EventStateService.LogDebugAsync(nameof(P11Toast), "All JS Toast resources released.");
                }
            }
            catch (Exception ex)
            {
                // A failed JS dispose is only logged, and the finally block clears the list either
                // way.
                await EventStateService.LogDebugAsync(nameof(P11Toast), "Cleanup error during DisposeAsync: {0}", ex.Message);
            }
            finally
            {
                _activeToasts.Clear();
            }
        }

        /// <summary>
        /// This adds the captured element to the request's fields so the JS calls can target that
        /// element.
        /// </summary>
        protected class ToastInstance : ToastRequest
        {
            public ElementReference ElementRef { get; set; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "toast-container position-fixed p-3 " + GetPositionCssClass());
            __builder.AddAttribute(2, "style", "z-index: 2000;");

            foreach (var toast in _activeToasts)
            {
                __builder.OpenElement(3, "div");
                // Keying each toast by its Id lets the diff keep existing elements, and their
                // captured references, when other toasts are added or removed.
                __builder.AddAttribute(4, "id", toast.Id);
                __builder.AddAttribute(5, "class", "toast nortetix-toast fade align-items-center text-bg-" + GetTypeCssClass(toast.Type) + " border-0");
                __builder.AddAttribute(6, "role", "alert");
                __builder.AddAttribute(7, "aria-live", toast.AriaLiveMode);
                __builder.AddAttribute(8, "aria-atomic", "true");
                __builder.SetKey(toast.Id);
                // The capture runs after rendering, so ElementRef is set before OnAfterRenderAsync
                // checks its Context.
                __builder.AddElementReferenceCapture(9, (__value) =>
                {
                    toast.ElementRef = __value;
                });

                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "d-flex");
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "toast-body");
                if (!string.IsNullOrEmpty(toast.Title))
                {
                    __builder.OpenElement(14, "strong");
                    __builder.AddAttribute(15, "class", "me-auto");
                    __builder.AddContent(16, toast.Title);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(17, "\r\n                        <br>");
                }

                // When CustomContent is set it is shown in place of Message.
                if (toast.CustomContent != null)
                {
                    __builder.AddContent(18, toast.CustomContent);
                }
                else
                {
                    __builder.AddContent(19, toast.Message);
                }

                __builder.CloseElement();
                if (toast.IsDismissible)
                {
                    __builder.OpenElement(20, "button");
                    __builder.AddAttribute(21, "type", "button");
                    __builder.AddAttribute(22, "class", "btn-close btn-close-white me-2 m-auto");
                    // The close button calls DismissToast, which hides the toast through JS. The
                    // entry itself stays until JsToastHidden runs.
                    __builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => DismissToast(toast.Id)));
                    __builder.AddAttribute(24, "aria-label", "Close");
                    __builder.CloseElement();
                }

                __builder.CloseElement();
                __builder.CloseElement();
            }

            __builder.CloseElement(); // Haupt-Toast-Container
        }
    }
}
