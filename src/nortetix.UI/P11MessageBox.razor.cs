/*
 * Shows requests from IMessageBoxService one at a time as a Bootstrap modal. EnqueueAsync queues
 * each request, ShowNext moves the next one into _current and registers it as a layer, and Close
 * unregisters it, completes it with a result and shows the next. Button clicks, Escape, Enter in
 * input boxes, the close mark and close requests from IEventStateService all end in Close. Service
 * handlers switch to the renderer with InvokeAsync before changing the queue or _current. Focus
 * moves to a new box after it renders, and Dispose completes every open or waiting request with
 * None.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI.Models;
using nortetix.UI.Services;

namespace nortetix.UI
{
    /// <summary>
    /// Host of IMessageBoxService: shows its message boxes one at a time as a Bootstrap modal
    /// dialog and completes each with the clicked button. While a box is open it is registered as
    /// a P11MessageBox layer, so the native back button dismisses it like Escape and the close
    /// mark do (with the box's DismissResult). Place it once on the page.
    /// </summary>
    public class P11MessageBox : ComponentBase, IDisposable
    {
        /// <summary>
        /// Requests waiting behind the open box, served in arrival order.
        /// </summary>
        private readonly Queue<MessageBoxRequest> _queue = new();
        /// <summary>
        /// The box on screen; null means no box is open and nothing renders.
        /// </summary>
        private MessageBoxRequest? _current;
        /// <summary>
        /// Set when a box is shown, and cleared on the single focus attempt after render.
        /// </summary>
        private bool _focusPending;
        /// <summary>
        /// Captured during render: the dialog div for plain boxes, the text field for input boxes.
        /// </summary>
        private ElementReference _focusRef;

        [Inject]
        private IMessageBoxService MessageBoxService { get; set; }

        [Inject]
        private IEventStateService EventStateService { get; set; }

        protected override void OnInitialized()
        {
            // Both subscriptions are removed in Dispose.
            MessageBoxService.ShowRequested += EnqueueAsync;
            EventStateService.OnCloseRequested += HandleCloseRequest;
        }

        /// <summary>
        /// Runs on the renderer's dispatcher; a box raised while another is open waits its turn.
        /// </summary>
        private Task EnqueueAsync(MessageBoxRequest request) => InvokeAsync(() =>
        {
            _queue.Enqueue(request);
            // A request that arrives while another box is open only waits; Close shows it later
            // through ShowNext.
            if (_current is null)
            {
                ShowNext();
                StateHasChanged();
            }
        });

        private void ShowNext()
        {
            // An empty queue leaves _current null, which ends the run of boxes.
            _current = _queue.Count > 0 ? _queue.Dequeue() : null;
            if (_current is not null)
            {
                // The request's Id is the layer id that HandleCloseRequest compares against.
                EventStateService.RegisterLayer(_current.Id, UiLayerType.P11MessageBox);
                _focusPending = true;
            }
        }

        private void Close(MessageBoxResult result)
        {
            // Copied because ShowNext replaces _current before this method ends.
            var closing = _current;
            // Nothing to close when no box is open.
            if (closing is null) return;
            // The layer is removed before the request completes, then the next queued box, if any,
            // is registered and rendered in the same pass.
            EventStateService.UnregisterLayer(closing.Id);
            closing.Close(result);
            ShowNext();
            StateHasChanged();
        }

        private void HandleCloseRequest(Guid id)
        {
            // Read before switching to the renderer, so the check below and the later comparison
            // refer to the same box.
            var box = _current;
            if (box?.Id == id)
            {
                // Closes only the box that was asked for, even if another took its place since.
                _ = InvokeAsync(() => { if (_current == box) Close(box.DismissResult); });
            }
        }

        private void HandleKeyDown(KeyboardEventArgs e)
        {
            // Escape uses the box's DismissResult; Enter confirms with Ok only in input boxes. The
            // handler exists only while a box is rendered, which is why _current is taken as set.
            if (e.Key == "Escape") Close(_current!.DismissResult);
            else if (e.Key == "Enter" && _current!.IsInput) Close(MessageBoxResult.Ok);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The dialog (or the input of an input box) takes the focus, so Escape and Enter reach
            // the keydown handler.
            if (_focusPending && _current is not null)
            {
                _focusPending = false;
                try
                {
                    await _focusRef.FocusAsync();
                }
                catch (Exception)
                {
                    // Focus is a convenience; without it the buttons still work.
                }
            }
        }

        /// <summary>
        /// The header part starts with a space because it is appended to modal-header. Only
        /// Critical colours the header, so its icon carries no colour class. An unknown purpose
        /// gets no icon.
        /// </summary>
        private static (string Icon, string Header, string Button) GetPurposeClasses(DialogPurpose purpose) => purpose switch
        {
            DialogPurpose.Info => ("bi bi-info-circle-fill text-info", "", "btn-primary"),
            DialogPurpose.Question => ("bi bi-question-circle-fill text-primary", "", "btn-primary"),
            DialogPurpose.Ok => ("bi bi-check-circle-fill text-success", "", "btn-primary"),
            DialogPurpose.Error => ("bi bi-x-circle-fill text-danger", "", "btn-danger"),
            DialogPurpose.Critical => ("bi bi-exclamation-octagon-fill", " text-bg-danger", "btn-danger"),
            _ => (null, "", "btn-primary"),
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var box = _current;
            if (box is null) return;
            var (icon, headerClass, mainButtonClass) = GetPurposeClasses(box.Purpose);
            string titleId = "p11messagebox_" + box.Id.ToString("N");
            // The close mark uses DismissResult, the same result as Escape and a back-button
            // request.
            var dismiss = EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(box.DismissResult));

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-backdrop show");
            builder.AddAttribute(2, "style", "z-index: 1070;");
            builder.CloseElement();

            builder.OpenElement(3, "div");
            // Keyed by the box id, so the next box replaces this element instead of being patched
            // into it, and its input and focus start fresh.
            builder.SetKey(box.Id);
            builder.AddAttribute(4, "class", "modal d-block");
            // The dialog's z-index of 1075 sits above its own backdrop at 1070.
            builder.AddAttribute(5, "style", "z-index: 1075;");
            builder.AddAttribute(6, "tabindex", "-1");
            // Error and Critical boxes are announced as alert dialogs.
            builder.AddAttribute(7, "role", box.Purpose is DialogPurpose.Error or DialogPurpose.Critical ? "alertdialog" : "dialog");
            builder.AddAttribute(8, "aria-modal", "true");
            builder.AddAttribute(9, "aria-labelledby", titleId);
            builder.AddAttribute(10, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Input boxes capture the text field further down instead, so focus lands where the
            // user types.
            if (!box.IsInput) builder.AddElementReferenceCapture(11, element => _focusRef = element);

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-dialog modal-dialog-centered modal-dialog-scrollable");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "modal-content");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "modal-header" + headerClass);
            if (icon is not null)
            {
                builder.OpenElement(18, "i");
                builder.AddAttribute(19, "class", icon + " fs-4 me-2");
                builder.AddAttribute(20, "aria-hidden", "true");
                builder.CloseElement();
            }
            builder.OpenElement(21, "h5");
            builder.AddAttribute(22, "class", "modal-title");
            builder.AddAttribute(23, "id", titleId);
            builder.AddContent(24, box.Title);
            builder.CloseElement();
            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "type", "button");
            // Critical has a red header, so the close mark is drawn white.
            builder.AddAttribute(27, "class", "btn-close" + (box.Purpose == DialogPurpose.Critical ? " btn-close-white" : ""));
            builder.AddAttribute(28, "aria-label", "Close");
            builder.AddAttribute(29, "onclick", dismiss);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "modal-body");
            if (!string.IsNullOrWhiteSpace(box.BodyMessage))
            {
                builder.OpenElement(32, "p");
                // pre-line keeps the message's line breaks while still wrapping long lines.
                builder.AddAttribute(33, "style", "white-space: pre-line;");
                builder.AddContent(34, box.BodyMessage);
                builder.CloseElement();
            }
            if (box.IsInput)
            {
                string inputId = titleId + "_input";
                builder.OpenElement(35, "label");
                builder.AddAttribute(36, "class", "form-label");
                builder.AddAttribute(37, "for", inputId);
                builder.AddContent(38, box.InputLabel);
                builder.CloseElement();
                builder.OpenElement(39, "input");
                builder.AddAttribute(40, "id", inputId);
                builder.AddAttribute(41, "type", "text");
                builder.AddAttribute(42, "class", "form-control");
                builder.AddAttribute(43, "placeholder", box.InputPlaceholder);
                builder.AddAttribute(44, "value", box.InputValue);
                // Typing writes straight into the request's InputValue, so it holds the latest
                // text when Enter or a button closes the box.
                builder.AddAttribute(45, "oninput", EventCallback.Factory.CreateBinder<string>(this, value => box.InputValue = value, box.InputValue));
                builder.SetUpdatesAttributeName("value");
                builder.AddElementReferenceCapture(46, element => _focusRef = element);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "modal-footer");
            foreach (var (result, text) in box.Buttons)
            {
                builder.OpenElement(49, "button");
                // Keyed by result, so Buttons must list each result once; Blazor rejects duplicate
                // sibling keys.
                builder.SetKey(result);
                builder.AddAttribute(50, "type", "button");
                // Ok and Yes get the purpose's main style; every other result gets a secondary
                // one.
                builder.AddAttribute(51, "class", "btn " + (result is MessageBoxResult.Ok or MessageBoxResult.Yes ? mainButtonClass : "btn-secondary"));
                // Each button closes with its own result, captured per loop iteration.
                builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(result)));
                builder.AddContent(53, text);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Open and waiting boxes end with None, so no caller waits for a host that is gone.
        /// </summary>
        public void Dispose()
        {
            MessageBoxService.ShowRequested -= EnqueueAsync;
            EventStateService.OnCloseRequested -= HandleCloseRequest;
            // The open box is also unregistered as a layer, so the back button no longer targets
            // it.
            if (_current is not null)
            {
                EventStateService.UnregisterLayer(_current.Id);
                _current.Close(MessageBoxResult.None);
            }
            while (_queue.Count > 0)
            {
                // Each waiting request is completed in queue order.
                _queue.Dequeue().Close(MessageBoxResult.None);
            }
        }
    }
}
