using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using nortetix.UI.Services;
using pE.DbApp.Models;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.LocalNotification;
using pE.Services.SqlClient;
using pE.Utility;
using mireRa.Shared.Services;

namespace mireRa.Shared.Pages.Forms
{
    /// <summary>
    /// The component keeps no data store of its own: every action reads and writes the Item
    /// instance it was given, and the parent decides what happens next through the callbacks.
    /// </summary>
    public class TodoFormItem : ComponentBase, IDisposable
    {
        [Inject]
        private IDamBase? _dam { get; set; }

        [Inject]
        private IAppStateBase? _appState { get; set; }

        [Inject]
        private IToastService? _toastService { get; set; }

        [Inject]
        private IMessageBoxService? _messageBoxService { get; set; }

        [Inject]
        private TodoService? _todoService { get; set; }

        [Inject]
        private TasksService? _tasksService { get; set; }

        [Inject]
        private ILocalNotification? _localNotification { get; set; }

        /// <summary>
        /// When true, the Delete and Copy buttons are hidden whatever the entry's ID or name.
        /// </summary>
        [Parameter]
        public bool IsNewItem { get; set; }

        /// <summary>
        /// Invoked with the item after every save attempt on a non-null item, whether the save
        /// succeeded or showed an error. It also fires for the clone made by copy, because copy
        /// saves through the same method.
        /// </summary>
        [Parameter]
        public EventCallback<TodoModel> OnClickSave { get; set; }

        /// <summary>
        /// Receives the clone after any copy that got past the name prompt. It fires even if saving
        /// the clone failed, because the save method reports its own errors instead of throwing.
        /// </summary>
        [Parameter]
        public EventCallback<TodoModel> OnClickCopy { get; set; }

        /// <summary>
        /// Receives the current Item before the Cancel handler replaces it with an empty model.
        /// </summary>
        [Parameter]
        public EventCallback<TodoModel> OnClickCancel { get; set; }

        /// <summary>
        /// Invoked with no argument after every delete attempt that did not throw, including when
        /// the user declined or a service step failed.
        /// </summary>
        [Parameter]
        public EventCallback<TodoModel> OnClickDelete { get; set; }

        /// <summary>
        /// Edited in place: each input's ValueChanged callback assigns directly into this object.
        /// </summary>
        [Parameter]
        public TodoModel Item { get; set; } = new();

        /// <summary>
        /// Current look of each category button. All four start as outline variants, and
        /// ChangeButtonColor makes exactly one solid. This is per-instance UI state that changes
        /// between renders and is not read from Item.
        /// </summary>
        private readonly Dictionary<TODO_CATEGORY, ButtonVariant> _buttonColors = new()
        {
            { TODO_CATEGORY.Urgent, ButtonVariant.OutlineDanger },    // Fce8e8
            { TODO_CATEGORY.Pending, ButtonVariant.OutlineWarning },  // FAF6D4
            { TODO_CATEGORY.Optional, ButtonVariant.OutlineSuccess }, // E1F5E1
            { TODO_CATEGORY.Other, ButtonVariant.OutlineDark }        // Dededc
        };

        /// <summary>
        /// Maps each outline variant to its solid counterpart. Its keys must cover every value
        /// GetDefaultOutlineVariant can return, or the lookup in ChangeButtonColor throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ButtonVariant, ButtonVariant> _outlineToSolid = new()
        {
            { ButtonVariant.OutlineDanger, ButtonVariant.Danger },
            { ButtonVariant.OutlineWarning, ButtonVariant.Warning },
            { ButtonVariant.OutlineSuccess, ButtonVariant.Success },
            { ButtonVariant.OutlineDark, ButtonVariant.Dark }
        };

        /// <summary>
        /// Reverse lookup from the stored colour string to a category name for the badge. The
        /// default string comparer is case-sensitive, so a value that differs only in letter case,
        /// or any other string, falls through to the "???" label.
        /// </summary>
        private readonly Dictionary<string, TODO_CATEGORY> _colorToCategory = new Dictionary<string, TODO_CATEGORY>
        {
            { "#fce8e8", TODO_CATEGORY.Urgent },
            { "#faf6d4", TODO_CATEGORY.Pending },
            { "#e1f5e1", TODO_CATEGORY.Optional },
            { "#dededc", TODO_CATEGORY.Other }
        };

        /// <summary>
        /// Each sequence number given to the builder must stay fixed to its place in the source and
        /// rise in source order, because Blazor's diff matches frames by them. Gaps are allowed;
        /// reusing a number is not.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The whole card sits inside an ErrorBoundary, so an exception thrown while the card
            // content renders shows the ErrorContent alert instead of breaking the surrounding
            // page.
            builder.OpenComponent<ErrorBoundary>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "card");

                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "card-header");
                content.OpenElement(6, "h5");
                content.AddContent(7, _appState!.T("Edit"));
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(9, "div");
                content.AddAttribute(10, "class", "card-body");
                content.OpenElement(11, "div");
                content.AddAttribute(12, "class", "d-flex flex-column gap-3");

                content.OpenElement(13, "div");
                content.AddAttribute(14, "class", "d-flex flex-wrap gap-4");

                content.OpenElement(15, "div");
                content.AddAttribute(16, "class", "flex-fill me-2");
                // The name input writes back through ValueChanged. The callback is bound to this
                // component, so the re-render that follows also updates the Save button's disabled
                // state and the Copy button's visibility.
                content.OpenComponent<P11Input<string>>(17);
                content.AddComponentParameter(18, "Label", _appState!.T("Todo"));
                content.AddComponentParameter(19, "UseFloatingLabel", true);
                content.AddComponentParameter(20, "Value", Item.DisplayName);
                content.AddComponentParameter(21, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (string value) => { Item.DisplayName = value; }));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(23, "div");
                content.AddAttribute(24, "class", "d-flex flex-wrap gap-2");

                // Each category button calls ChangeButtonColor. Because the callback's receiver is
                // this component, it re-renders afterwards and reads the new variants from
                // _buttonColors.
                content.OpenComponent<P11Button>(25);
                content.AddComponentParameter(26, "IconClass", "bi bi-exclamation-triangle fs-5");
                content.AddComponentParameter(27, "AriaLabel", _appState!.T("Urgent"));
                content.AddComponentParameter(28, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeButtonColor(TODO_CATEGORY.Urgent)));
                content.AddComponentParameter(29, "ButtonVariant", _buttonColors[TODO_CATEGORY.Urgent]);
                content.CloseComponent();

                content.OpenComponent<P11Button>(31);
                content.AddComponentParameter(32, "IconClass", "bi bi-clock fs-5");
                content.AddComponentParameter(33, "AriaLabel", _appState!.T("Pending"));
                content.AddComponentParameter(34, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeButtonColor(TODO_CATEGORY.Pending)));
                content.AddComponentParameter(35, "ButtonVariant", _buttonColors[TODO_CATEGORY.Pending]);
                content.CloseComponent();

                content.OpenComponent<P11Button>(37);
                content.AddComponentParameter(38, "IconClass", "bi bi-question-diamond fs-5");
                content.AddComponentParameter(39, "AriaLabel", _appState!.T("Optional"));
                content.AddComponentParameter(40, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeButtonColor(TODO_CATEGORY.Optional)));
                content.AddComponentParameter(41, "ButtonVariant", _buttonColors[TODO_CATEGORY.Optional]);
                content.CloseComponent();

                content.OpenComponent<P11Button>(43);
                content.AddComponentParameter(44, "IconClass", "bi bi-folder-symlink fs-5");
                content.AddComponentParameter(45, "AriaLabel", _appState!.T("Other"));
                content.AddComponentParameter(46, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeButtonColor(TODO_CATEGORY.Other)));
                content.AddComponentParameter(47, "ButtonVariant", _buttonColors[TODO_CATEGORY.Other]);
                content.CloseComponent();

                content.CloseElement();

                content.OpenElement(49, "div");
                content.AddAttribute(50, "class", "align-self-center");
                content.OpenElement(51, "span");
                content.AddAttribute(52, "class", "badge bg-secondary text-light");
                content.AddAttribute(53, "style", "line-height: 1; padding: 0.3em 0.5em;");
                // Shows the category name for Item.CategoryColor; for example, after clicking
                // Optional it reads "Optional". An empty or unrecognised colour string shows
                // "???".
                content.AddContent(54, _colorToCategory.TryGetValue(Item.CategoryColor, out var category) ? category.ToString() : "???");
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();

                // The tasks field appears only while the entry has ID 0. This matches OnSave,
                // which turns the comma-separated string into task records only for such entries.
                if (Item.ID == 0)
                {
                    content.OpenElement(55, "div");
                    content.AddAttribute(56, "class", "flex-fill me-2");
                    content.OpenComponent<P11Input<string>>(57);
                    content.AddComponentParameter(58, "Label", _appState!.T("Tasks"));
                    content.AddComponentParameter(59, "UseFloatingLabel", true);
                    content.AddComponentParameter(60, "Description", _appState!.T("Comma separated (e.g. Yoga, Study, Call)"));
                    content.AddComponentParameter(61, "Value", Item.Tasks);
                    content.AddComponentParameter(62, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, (string value) => { Item.Tasks = value; }));
                    content.CloseComponent();
                    content.CloseElement();
                }

                content.OpenElement(63, "div");
                content.AddAttribute(64, "class", "d-flex flex-wrap gap-2");
                content.OpenComponent<P11Checkbox<bool>>(65);
                content.AddComponentParameter(66, "Label", _appState!.T("Notification"));
                content.AddComponentParameter(67, "CssClass", "mt-2");
                content.AddComponentParameter(68, "Value", Item.IsNotifyActivated);
                content.AddComponentParameter(69, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, (bool value) => { Item.IsNotifyActivated = value; }));
                content.CloseComponent();

                // The date picker is rendered only while the reminder checkbox is on. Unchecking
                // the box hides the picker but leaves Item.RecordDateTimeUI unchanged.
                if (Item.IsNotifyActivated)
                {
                    content.OpenComponent<P11DateTimePicker>(70);
                    content.AddAttribute(71, "aria-label", _appState!.T("Event Date and Time"));
                    content.AddComponentParameter(72, "ShowDevelopmentErrors", false);
                    content.AddComponentParameter(73, "Value", Item.RecordDateTimeUI);
                    content.AddComponentParameter(74, "ValueChanged",
                        EventCallback.Factory.Create<DateTime?>(this, (DateTime? value) => { Item.RecordDateTimeUI = value; }));
                    content.CloseComponent();
                }
                content.CloseElement();

                content.OpenComponent<P11Checkbox<bool>>(76);
                content.AddComponentParameter(77, "Label", _appState!.T("Archive"));
                content.AddComponentParameter(78, "CssClass", "mt-2");
                content.AddComponentParameter(79, "Value", Item.IsChecked);
                content.AddComponentParameter(80, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, (bool value) => { Item.IsChecked = value; }));
                content.CloseComponent();

                content.OpenElement(82, "div");
                content.AddAttribute(83, "class", "d-flex flex-wrap gap-2 mt-2");

                // Save is hidden for entries marked Int__IsSharingFrom, and it is disabled while
                // the name is null or empty.
                if (!Item.Int__IsSharingFrom)
                {
                    content.OpenComponent<P11Button>(84);
                    content.AddComponentParameter(85, "Text", _appState!.T("Save"));
                    content.AddComponentParameter(86, "IsDisabled", string.IsNullOrEmpty(Item.DisplayName));
                    // The sharing-users argument falls back to an empty string when
                    // JsonSharingUsers is null.
                    content.AddComponentParameter(87, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSave(Item, JsonSharingUsers ?? string.Empty)));
                    content.AddComponentParameter(88, "IconClass", "bi bi-save");
                    content.AddComponentParameter(89, "AriaLabel", _appState!.T("Save todo"));
                    content.AddComponentParameter(90, "Title", _appState!.T("Save todo"));
                    content.CloseComponent();
                }

                content.OpenComponent<P11Button>(91);
                content.AddComponentParameter(92, "Text", _appState!.T("Cancel"));
                // Cancel first lets the parent see the current Item, then swaps in a fresh empty
                // model and re-renders. Item is a parameter, so the parent's next render supplies
                // its own value again and replaces this local one.
                content.AddComponentParameter(93, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                    {
                        await OnCancel();
                        Item = new TodoModel();
                        StateHasChanged();
                    }));
                content.AddComponentParameter(94, "IconClass", "bi bi-x");
                content.AddComponentParameter(95, "AriaLabel", _appState!.T("Cancel todo"));
                content.AddComponentParameter(96, "Title", _appState!.T("Cancel todo"));
                content.AddComponentParameter(97, "ButtonVariant", ButtonVariant.Secondary);
                content.CloseComponent();

                // Delete is offered only for stored entries (ID not 0) that are not marked
                // Int__IsSharingFrom, and only when IsNewItem is false.
                if (Item.ID != 0 && !Item.Int__IsSharingFrom && !IsNewItem)
                {
                    content.OpenElement(98, "div");
                    content.AddAttribute(99, "class", "ms-0 ms-sm-4");
                    content.OpenComponent<P11Button>(100);
                    content.AddComponentParameter(101, "Text", _appState!.T("Delete"));
                    content.AddComponentParameter(102, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDelete(Item.UnixTS)));
                    content.AddComponentParameter(103, "IconClass", "bi bi-trash3");
                    content.AddComponentParameter(104, "AriaLabel", _appState!.T("Delete todo"));
                    content.AddComponentParameter(105, "Title", _appState!.T("Delete todo"));
                    content.AddComponentParameter(106, "ButtonVariant", ButtonVariant.Danger);
                    content.CloseComponent();
                    content.CloseElement();
                }

                // Copy needs a non-empty name, because that name seeds the suggested name of the
                // copy.
                if (!string.IsNullOrEmpty(Item.DisplayName) && !IsNewItem)
                {
                    content.OpenElement(107, "div");
                    content.AddAttribute(108, "class", "ms-0 ms-sm-4");
                    content.OpenComponent<P11Button>(109);
                    content.AddComponentParameter(110, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCopy(Item)));
                    content.AddComponentParameter(111, "IconClass", "bi bi-copy");
                    content.AddComponentParameter(112, "AriaLabel", _appState!.T("Copy todo"));
                    content.AddComponentParameter(113, "Title", _appState!.T("Copy todo"));
                    content.AddComponentParameter(114, "ButtonVariant", ButtonVariant.Secondary);
                    content.CloseComponent();
                    content.CloseElement();
                }

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            // Shows the exception message as text and its stack trace inside a pre block.
            builder.AddAttribute(115, "ErrorContent", (RenderFragment<Exception>)(ex => errorContent =>
            {
                errorContent.OpenElement(116, "div");
                errorContent.AddAttribute(117, "class", "alert alert-danger");
                errorContent.AddMarkupContent(118, "<strong>iOS Render Error:</strong> ");
                errorContent.AddContent(119, ex.Message);
                errorContent.OpenElement(121, "pre");
                errorContent.AddContent(122, ex.StackTrace);
                errorContent.CloseElement();
                errorContent.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Resets all four buttons first so that at most one is solid. For example, clicking
        /// Pending sets Pending to Warning, leaves Urgent, Optional and Other as outline, and
        /// writes Pending's colour string into Item.CategoryColor. The strings written here must
        /// equal the keys of _colorToCategory, or the badge cannot name the category.
        /// </summary>
        private void ChangeButtonColor(TODO_CATEGORY category)
        {
            // Reset all to outline variants
            _buttonColors[TODO_CATEGORY.Urgent] = ButtonVariant.OutlineDanger;
            _buttonColors[TODO_CATEGORY.Pending] = ButtonVariant.OutlineWarning;
            _buttonColors[TODO_CATEGORY.Optional] = ButtonVariant.OutlineSuccess;
            _buttonColors[TODO_CATEGORY.Other] = ButtonVariant.OutlineDark;

            // Get the original outline variant for this category
            ButtonVariant outlineVariant = GetDefaultOutlineVariant(category);

            // Set the matching solid variant
            _buttonColors[category] = _outlineToSolid[outlineVariant];

            // Update CategoryColor accordingly
            Item.CategoryColor = category switch
            {
                TODO_CATEGORY.Urgent => "#fce8e8",
                TODO_CATEGORY.Pending => "#faf6d4",
                TODO_CATEGORY.Optional => "#e1f5e1",
                TODO_CATEGORY.Other => "#dededc",
                _ => "#dededc"
            };
        }


        /// <summary>
        /// Returns a category's starting outline variant. Values outside the four named categories
        /// fall back to OutlineDark, just as ChangeButtonColor falls back to Other's colour string.
        /// </summary>
        private ButtonVariant GetDefaultOutlineVariant(TODO_CATEGORY category) =>
            category switch
            {
                TODO_CATEGORY.Urgent => ButtonVariant.OutlineDanger,
                TODO_CATEGORY.Pending => ButtonVariant.OutlineWarning,
                TODO_CATEGORY.Optional => ButtonVariant.OutlineSuccess,
                TODO_CATEGORY.Other => ButtonVariant.OutlineDark,
                _ => ButtonVariant.OutlineDark
            };

        protected override void OnInitialized()
        {
            // Subscribed here and removed in Dispose. Without the removal, the app state would
            // keep a reference to this component and go on calling it after it leaves the page.
            _appState.OnLanguageHasChanged += HandleStateChange;
        }

        public void Dispose()
        {
            _appState.OnLanguageHasChanged -= HandleStateChange;
        }

        protected void HandleStateChange()
        {
            // The language event may be raised outside the renderer's context, so the re-render is
            // dispatched through InvokeAsync. The returned task is not awaited.
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Saves the entry, then brings its reminder into line with it, then creates tasks for a
        /// new entry, then notifies the parent. Any exception along the way shows an error message
        /// box and skips the remaining steps, including the OnClickSave call.
        /// </summary>
        private async Task OnSave(TodoModel item, string jsonSharingUsers)
        {
            try
            {
                // A null item is ignored, with no message and no callback.
                if (item is not null)
                {
                    var scalarModel = await _todoService!.Save(item, jsonSharingUsers, STORAGE_LOCATION.SQLITE);
                    
                    // Success means a non-null result with an empty out_err. Anything else shows
                    // an error naming out_err, or the service call when no result came back.
                    if (scalarModel is not null && string.IsNullOrEmpty(scalarModel.out_err))
                    {
                        bool scheduleNotification = item.IsNotifyActivated && item.RecordDateTimeUnix > 0;
                        long nowUnixTimeSeconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                        // A reminder is scheduled only when it is enabled and its time lies in the
                        // future. Example: with now at 1000 seconds, a RecordDateTimeUnix of 1600
                        // schedules one, while 900 or 0 removes any pending reminder stored under
                        // the entry's UnixTS. So switching the option off also cancels an earlier
                        // reminder.
                        if (scheduleNotification && item.RecordDateTimeUnix > nowUnixTimeSeconds)
                        {
                            var permission = await _localNotification!.RequestNotificationPermissionAsync();

                            // If permission is refused, only a log line is written; the save still
                            // counts as successful and the toast is still shown.
                            if (permission.out_value_bool == true)
                            {
                                if (item.RecordDateTimeUnix > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                                {
                                    // Uses RecordDateTimeUI!.Value, so this relies on the UI date
                                    // being set whenever RecordDateTimeUnix is positive. If it is
                                    // null, the InvalidOperationException lands in the catch
                                    // below.
                                    await _localNotification!.ScheduleNotification(item.UnixTS, item.DisplayName, item.Tasks, item.RecordDateTimeUI!.Value);
                                }
                            }
                            else if (permission.out_value_bool == false)
                            {
                                await _appState!.Log("Notification not scheduled: Permission denied.");
                            }
                        }
                        else
                        {
                            await _localNotification!.RemovePendingNotification(item.UnixTS);
                        }

                        // item.ID is checked after the save call, so tasks are created only when
                        // the entry still has ID 0 at that point.
                        if (item.ID == 0 && !string.IsNullOrEmpty(item.Tasks))
                        {
                            // Each piece is trimmed, and empty or blank pieces are dropped. For
                            // example, "Yoga, Study,, ,Call" gives three tasks, "Yoga", "Study" and
                            // "Call". A string made only of commas creates no tasks.
                            var taskItems = item.Tasks.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                            foreach (var task in taskItems)
                            {
                                var taskModel = new TasksModel();
                                taskModel.UnixTS = string.IsNullOrEmpty(taskModel.UnixTS) ? _appState!.GenerateUniqueId() : taskModel.UnixTS;
                                taskModel.DisplayName = task.Trim();
                                taskModel.Todo_UnixTS = item.UnixTS;
                                scalarModel = await _tasksService!.Save(taskModel, STORAGE_LOCATION.SQLITE);

                                // A failing task shows its own message box, and the loop continues
                                // with the next task. The success toast below is still shown
                                // afterwards.
                                if (scalarModel is not null && !string.IsNullOrEmpty(scalarModel.out_err))
                                {
                                    var serr = scalarModel?.out_err is not null ? scalarModel.out_err : "_tasksService!.Save";

                                    _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                                        _appState!.T(Appl.DefaultErrorText) + " " + serr);
                                }
                            }
                        }

                        await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"));
                    }
                    else
                    {
                        string serr = scalarModel?.out_err is not null ? scalarModel.out_err : "_todoService!.Save";

                        _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                            _appState!.T(Appl.DefaultErrorText) + " " + serr);
                    }

                    // The parent is notified whether the save succeeded or showed an error.
                    if (OnClickSave.HasDelegate)
                    {
                        await OnClickSave.InvokeAsync(item);
                    }
                }
            }
            catch (Exception ex)
            {
                _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                    _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        /// <summary>
        /// Checks whether the entry has tasks, asks before removing them, removes the tasks before
        /// the entry, and then cancels the entry's reminder. The entry is deleted unless the user
        /// declines or removing its tasks fails.
        /// </summary>
        private async Task OnDelete(string todo_UnixTS)
        {
            try
            {
                bool deleteTodo = true;
                ScalarModel? scalarModel = await _todoService!.ExistTasks(todo_UnixTS);

                if (scalarModel is not null && string.IsNullOrEmpty(scalarModel.out_err))
                {
                    if (scalarModel.out_value_bool)
                    {
                        // The short delay and the re-render give the page a chance to update
                        // before the confirmation dialog opens.
                        await Task.Delay(30);
                        StateHasChanged();

                        switch (await
                            _messageBoxService!.ShowYesNoAsync(_appState!.T("Confirmation"),
                                _appState!.T("Todo entry contains tasks. Are you sure you want to delete all tasks of the selected todo?"),
                                DialogPurpose.Question, _appState!.T("Yes"), _appState!.T("No")))
                        {
                            case MessageBoxResult.Yes:
                                // When the user answers Yes, the tasks are removed first. If that
                                // fails, the error is shown and the entry is kept, so no task is
                                // left without its entry.
                                scalarModel = await _tasksService!.DeleteByTodo(Item!.UnixTS);
                                if (scalarModel is null || !string.IsNullOrEmpty(scalarModel.out_err))
                                {
                                    deleteTodo = false;
                                    string serr = scalarModel?.out_err is not null ? scalarModel.out_err : "_tasksService!.DeleteByTodo";

                                    _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                                        _appState!.T(Appl.DefaultErrorText) + " " + serr);
                                }
                                break;

                            // Both No and a dismissed dialog (None) keep the entry and its tasks.
                            case MessageBoxResult.No:
                            case MessageBoxResult.None:
                                deleteTodo = false;
                                break;
                        }
                    }
                }
                else
                {
                    string serr = scalarModel?.out_err is not null ? scalarModel.out_err : "_todoService!.Exists";

                    _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                        _appState!.T(Appl.DefaultErrorText) + " " + serr);
                }

                if (deleteTodo)
                {
                    scalarModel = await _todoService!.Delete(todo_UnixTS);

                    if (scalarModel is not null && string.IsNullOrEmpty(scalarModel.out_err))
                    {
                        // Deleting the entry also cancels its pending reminder, which is keyed by
                        // the entry's UnixTS.
                        await _localNotification!.RemovePendingNotification(Item!.UnixTS);
                        await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully deleted."), _appState!.T("Success"));
                    }
                    else
                    {
                        string serr = scalarModel?.out_err is not null ? scalarModel.out_err : "_todoService!.Delete";

                        _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                            _appState!.T(Appl.DefaultErrorText) + " " + serr);
                    }
                }

                // Runs after every attempt that did not throw, whether or not anything was
                // deleted.
                if (OnClickDelete.HasDelegate)
                {
                    await OnClickDelete.InvokeAsync();
                }
            }
            catch (Exception ex)
            {
                _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                    _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        /// <summary>
        /// Prompts for a name, clones the entry under a new identity and saves the clone through
        /// OnSave. Example: for "Groceries" the prompt suggests "Groceries_" followed by the
        /// translated word for New.
        /// </summary>
        private async Task OnCopy(TodoModel item)
        {
            try
            {
                string? itemDisplayName = await _messageBoxService!.InputAsync(_appState!.T("Copy todo"), null,
                    _appState!.T("New todo name"), _appState!.T("Enter new todo name here"),
                    item.DisplayName + "_" + _appState!.T("New"), _appState!.T("Ok"), _appState!.T("Cancel"));

                // Cancelling the prompt and entering only blanks both end here, with an info
                // message and no copy.
                if (string.IsNullOrWhiteSpace(itemDisplayName))
                {
                    _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Info"),
                        _appState!.T("A copy of the data record cannot be created because the name is missing!"),
                        DialogPurpose.Info, _appState!.T("Ok"));

                    return;
                }

                // The clone is reset so it saves as a new record: ID 0, a new UnixTS, the reminder
                // off with time 0, and no sharing users. Because ID is 0, OnSave also creates
                // tasks from the clone's Tasks string if it is not empty, and OnSave fires
                // OnClickSave with the clone before OnClickCopy fires below.
                var itemClone = (TodoModel)item!.Clone();
                itemClone.ID = 0;
                itemClone.DisplayName = itemDisplayName.Trim();
                itemClone.UnixTS = _appState!.GenerateUniqueId();
                itemClone.IsNotifyActivated = false;
                itemClone.RecordDateTimeUnix = 0;
                await OnSave(itemClone, string.Empty);

                if (OnClickCopy.HasDelegate)
                {
                    await OnClickCopy.InvokeAsync(itemClone);
                }
            }
            catch (Exception ex)
            {
                _ = await _messageBoxService!.ShowOkAsync(_appState!.T("Error"),
                    _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        /// <summary>
        /// Only forwards the current Item to the parent; the Cancel button's handler resets the
        /// form.
        /// </summary>
        private async Task OnCancel()
        {
            if (OnClickCancel.HasDelegate)
            {
                await OnClickCancel.InvokeAsync(Item);
            }
        }

        private string? JsonSharingUsers;
    }
}
