/*
 * Renders the to-do screen: an optional filter bar and sort bar, then one accordion panel per
 * entry with its tasks, edit and sharing forms, and an image preview. Data flows from the first
 * render through Load and ModifyDataList, which query with the serialized filter, replace
 * List_todo and sort it in memory. Opening an entry calls LoadTasks, which replaces the one shared
 * List_tasks. Saves, ticks, deletes and migrations go through the injected services, and most end
 * by reloading tasks or the whole list. Toolbar events from the app state drive adding, bar
 * toggling and reloads; they are attached in OnInitialized and detached in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI;
using nortetix.UI.Services;
using pE.DbApp.Models;
using pE.Services.AppState;
using pE.Services.AppInitializer;
using pE.Services.Dam;
using pE.Services.LocalNotification;
using pE.Services.Platform;
using pE.Services.SqlClient;
using mireRa.Shared.Services;
using pE.Utility;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace mireRa.Shared.Pages.Forms
{
    /// <summary>
    /// Screen component that lists to-do entries with their tasks and handles filtering, sorting,
    /// ticking, editing, sharing, cloud/device migration and photo preview. It subscribes to
    /// app-state events in OnInitialized and must unsubscribe in Dispose.
    /// </summary>
    public class TodoForm : ComponentBase, IDisposable
    {
        #region "[Injects]"

        /// <summary>
        /// Used only in OnAfterRenderAsync, to ask the browser share helper whether external
        /// sharing works when the app is not running natively.
        /// </summary>
        [Inject]
        private IJSRuntime? _jsRuntime { get; set; }

        [Inject]
        private IPlatformBase? _platform { get; set; }

        /// <summary>
        /// Used only for the reminder query on first render. Its result fills _notifyItems, which
        /// renders as alerts above the list.
        /// </summary>
        [Inject]
        private IDamBase? _dam { get; set; }

        /// <summary>
        /// Supplies translations through T, the current user's UnixTS, the row limit TOP,
        /// connectivity and device type, the toolbar events, and the RecordCounts target. Every
        /// access uses the null-forgiving operator, so the component relies on injection always
        /// filling it.
        /// </summary>
        [Inject]
        private IAppStateBase? _appState { get; set; }

        /// <summary>
        /// Called only in OnReloadByUnixTS, before the list is reloaded, so device reminders are
        /// rebuilt after an entry is saved.
        /// </summary>
        [Inject]
        private IAppInitializerBase? _appInitializer { get; set; }

        /// <summary>
        /// Shows the short success toasts after loads, saves and deletes, each with a 1000 duration
        /// at the bottom end of the screen.
        /// </summary>
        [Inject]
        private IToastService? _toastService { get; set; }

        /// <summary>
        /// Reports every caught error with an OK box. Migration and MigrationSub also use it for
        /// their yes/no/cancel questions.
        /// </summary>
        [Inject]
        private IMessageBoxService? _messageBoxService { get; set; }

        /// <summary>
        /// Entry-level calls: LoadByFilter for the list, SaveIsChecked for ticks, Save and
        /// ExistsTodo during migration.
        /// </summary>
        [Inject]
        private TodoService? _todoService { get; set; }

        /// <summary>
        /// Task-level calls: loading the tasks of one entry, saving, ticking, deleting, and
        /// fetching the full image for the preview.
        /// </summary>
        [Inject]
        private TasksService? _tasksService { get; set; }

        /// <summary>
        /// Used only by Migration, to request permission, schedule a reminder, or remove a pending
        /// one for a migrated entry.
        /// </summary>
        [Inject]
        private ILocalNotification? _localNotification { get; set; }

        #endregion

        #region "[Parameter]"

        [Parameter]
        public EventCallback<TodoModel> OnClickSave { get; set; }

        [Parameter]
        public EventCallback OnClickCancel { get; set; }

        [Parameter]
        public EventCallback<TodoModel> OnClickDelete { get; set; }

        #endregion
        /// <summary>
        /// Holds the current filter. An empty CategoryColor means no category filter, and an empty
        /// SearchFor means no text filter.
        /// </summary>
        private SearchForCategoryColorModel SearchForCategoryColor = new SearchForCategoryColorModel();
        /// <summary>
        /// Stays null until the first load finishes. BuildRenderTree renders nothing while it is
        /// null.
        /// </summary>
        private List<TodoModel>? List_todo = null;
        /// <summary>
        /// Holds the tasks of the entry that was expanded or reloaded last. LoadTasks replaces the
        /// whole list, so only one entry's tasks are kept at a time.
        /// </summary>
        private List<TasksModel>? List_tasks = null;
        /// <summary>
        /// Flipped by SearchTodo when the app-state search event fires, and set back to false by
        /// the clear button. Hiding the bar does not reset the filter, so the last filter stays
        /// applied.
        /// </summary>
        private bool IsSearchVisible = false;
        /// <summary>
        /// Flipped by SortTodo. Hiding the sort bar keeps the chosen order and mode.
        /// </summary>
        private bool IsSortVisible = false;
        /// <summary>
        /// With the Descending default below, each fresh load is ordered by UnixTS from highest to
        /// lowest string, because ModifyDataList calls Sorting after every query.
        /// </summary>
        private ORDER_BY OrderBy = ORDER_BY.Creation;
        private SORTING_MODE SortingMode = SORTING_MODE.Descending;

        /// <summary>
        /// Remains false until the first render has loaded the list, then it is set from the
        /// native-app flag or the browser check. It is passed to every SharingInfo panel.
        /// </summary>
        private bool isShareExternallySupported = false;
        /// <summary>
        /// One id is shared by every preview modal this component renders.
        /// </summary>
        private Guid _idGuid = Guid.NewGuid();
        /// <summary>
        /// The copy each listed entry's edit form works on, made when the edit starts.
        /// </summary>
        private readonly ConditionalWeakTable<TodoModel, TodoModel> _editClones = new();
        /// <summary>
        /// Maps a stored category color to its category. These keys must match the option values in
        /// CreateCategoryButtonRadio and the ranks in Sorting.
        /// </summary>
        private readonly Dictionary<string, TODO_CATEGORY> _colorToCategory = new()
        {
            { "#fce8e8", TODO_CATEGORY.Urgent },
            { "#faf6d4", TODO_CATEGORY.Pending },
            { "#e1f5e1", TODO_CATEGORY.Optional },
            { "#dededc", TODO_CATEGORY.Other }
        };
        /// <summary>
        /// Reminders that SelectNotifyPending returned at first render. They are shown as alerts
        /// above the list.
        /// </summary>
        private List<TodoModel>? _notifyItems = null;

        /// <summary>
        /// While true, a new unsaved entry is open. Add-task, edit and share are disabled on every
        /// row until it is saved, cancelled or deleted.
        /// </summary>
        bool LockByAddNewTodo = false;
        /// <summary>
        /// Passed to TasksForm as IsNewItem. It is reset after a task is saved or deleted, or the
        /// new task is cancelled.
        /// </summary>
        bool LockByAddNewTask = false;

        /// <summary>
        /// Builds the category filter. It is called twice, for the mobile and desktop layouts;
        /// isMobile hides the text labels and keeps only the icons.
        /// </summary>
        private RenderFragment CreateCategoryButtonRadio(bool isMobile) => __builder =>
        {
            __builder.OpenComponent<P11ButtonRadio<string>>(0);
            __builder.AddComponentParameter(1, "Value", SearchForCategoryColor.CategoryColor);
            // Each choice re-queries the store at once, so a category change runs a new
            // LoadByFilter and does not filter the loaded rows in memory.
            __builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) =>
            {
                SearchForCategoryColor.CategoryColor = val;
                // The "all" option is sent to the filter as an empty color, so the filter applies
                // no category restriction.
                if (SearchForCategoryColor.CategoryColor.ToLower() == "all")
                {
                    SearchForCategoryColor.CategoryColor = string.Empty;
                }
                await ModifyDataList(SearchForCategoryColor);
            }));
            __builder.AddComponentParameter(3, "Label", _appState!.T("Category"));
            __builder.AddComponentParameter(4, "CssClassGroup", "w-100");
            __builder.AddComponentParameter(5, "ButtonVariant", ButtonVariant.Danger);
            __builder.AddComponentParameter(6, "ButtonSize", Size.Small);
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // The first option carries the value "all", which is never stored in data.
                // ValueChanged turns it into an empty color before the query.
                __builder2.OpenComponent<P11ButtonRadioOption<string>>(8);
                __builder2.AddComponentParameter(9, "AriaLabel", _appState.T("All"));
                __builder2.AddComponentParameter(10, "Value", "all");
                __builder2.AddComponentParameter(11, "IconClass", "bi bi-stack");
                // On mobile the text is null and only the icon shows. AriaLabel still holds the
                // translated name, so each option keeps an accessible label.
                __builder2.AddComponentParameter(12, "Text", isMobile ? null : _appState.T("All"));
                __builder2.AddComponentParameter(13, "Variant", ButtonVariant.Primary);
                __builder2.AddComponentParameter(14, "CssClass", "flex-fill");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<string>>(15);
                __builder2.AddComponentParameter(16, "AriaLabel", _appState.T("Urgent"));
                __builder2.AddComponentParameter(17, "Value", "#fce8e8");
                __builder2.AddComponentParameter(18, "IconClass", "bi bi-exclamation-triangle");
                __builder2.AddComponentParameter(19, "Text", isMobile ? null : _appState.T("Urgent"));
                __builder2.AddComponentParameter(20, "Variant", ButtonVariant.Danger);
                __builder2.AddComponentParameter(21, "CssClass", "flex-fill");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<string>>(22);
                __builder2.AddComponentParameter(23, "AriaLabel", _appState.T("Pending"));
                __builder2.AddComponentParameter(24, "Value", "#faf6d4");
                __builder2.AddComponentParameter(25, "IconClass", "bi bi-clock");
                __builder2.AddComponentParameter(26, "Text", isMobile ? null : _appState.T("Pending"));
                __builder2.AddComponentParameter(27, "Variant", ButtonVariant.Warning);
                __builder2.AddComponentParameter(28, "CssClass", "flex-fill");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<string>>(29);
                __builder2.AddComponentParameter(30, "AriaLabel", _appState.T("Optional"));
                __builder2.AddComponentParameter(31, "Value", "#e1f5e1");
                __builder2.AddComponentParameter(32, "IconClass", "bi bi-question-diamond");
                __builder2.AddComponentParameter(33, "Text", isMobile ? null : _appState.T("Optional"));
                __builder2.AddComponentParameter(34, "Variant", ButtonVariant.Success);
                __builder2.AddComponentParameter(35, "CssClass", "flex-fill");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<string>>(36);
                __builder2.AddComponentParameter(37, "AriaLabel", _appState.T("Other"));
                __builder2.AddComponentParameter(38, "Value", "#dededc");
                __builder2.AddComponentParameter(39, "IconClass", "bi bi-folder-symlink");
                __builder2.AddComponentParameter(40, "Text", isMobile ? null : _appState.T("Other"));
                __builder2.AddComponentParameter(41, "Variant", ButtonVariant.Dark);
                __builder2.AddComponentParameter(42, "CssClass", "flex-fill");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        };

        /// <summary>
        /// Builds the sort-field selector. Any change re-sorts the loaded list in memory and does
        /// not query again.
        /// </summary>
        private RenderFragment CreateSortButtonRadio(bool isMobile) => __builder =>
        {
            // The radio is bound to OrderBy. SortingMode is left as it is, so switching the field
            // keeps the current ascending or descending choice.
            __builder.OpenComponent<P11ButtonRadio<ORDER_BY>>(0);
            __builder.AddComponentParameter(1, "Value", OrderBy);
            __builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<ORDER_BY>(this, async (ORDER_BY val) =>
            {
                OrderBy = val;
                // The current mode is passed along. Sorting reorders List_todo and does not call
                // StateHasChanged itself; the event callback triggers the re-render.
                await Sorting(OrderBy, SortingMode);
            }));
            // The enum name doubles as the translation key. For example, OrderBy Creation builds
            // T("Sort by") + ": " + T("Creation").
            __builder.AddComponentParameter(3, "Label", _appState!.T("Sort by") + ": " + _appState.T(OrderBy.ToString()));
            __builder.AddComponentParameter(4, "ButtonVariant", ButtonVariant.Danger);
            __builder.AddComponentParameter(5, "ButtonSize", Size.Small);
            __builder.AddAttribute(6, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<P11ButtonRadioOption<ORDER_BY>>(7);
                __builder2.AddComponentParameter(8, "AriaLabel", _appState.T("Todo"));
                __builder2.AddComponentParameter(9, "Value", ORDER_BY.Todo);
                __builder2.AddComponentParameter(10, "IconClass", "bi bi-list-check");
                __builder2.AddComponentParameter(11, "Text", isMobile ? null : _appState.T("Todo"));
                __builder2.AddComponentParameter(12, "Variant", ButtonVariant.Dark);
                // Desktop options get a fixed 120px width so the four buttons line up. On mobile
                // no style is set and the buttons size to their icons.
                __builder2.AddComponentParameter(13, "style", isMobile ? null : "width: 120px;");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<ORDER_BY>>(14);
                __builder2.AddComponentParameter(15, "AriaLabel", _appState.T("Category"));
                __builder2.AddComponentParameter(16, "Value", ORDER_BY.Category);
                __builder2.AddComponentParameter(17, "IconClass", "bi bi-tags");
                __builder2.AddComponentParameter(18, "Text", isMobile ? null : _appState.T("Category"));
                __builder2.AddComponentParameter(19, "Variant", ButtonVariant.Dark);
                __builder2.AddComponentParameter(20, "style", isMobile ? null : "width: 120px;");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<ORDER_BY>>(21);
                __builder2.AddComponentParameter(22, "AriaLabel", _appState.T("Creation"));
                __builder2.AddComponentParameter(23, "Value", ORDER_BY.Creation);
                __builder2.AddComponentParameter(24, "IconClass", "bi bi-calendar3");
                __builder2.AddComponentParameter(25, "Text", isMobile ? null : _appState.T("Creation"));
                __builder2.AddComponentParameter(26, "Variant", ButtonVariant.Dark);
                __builder2.AddComponentParameter(27, "style", isMobile ? null : "width: 120px;");
                __builder2.CloseComponent();

                __builder2.OpenComponent<P11ButtonRadioOption<ORDER_BY>>(28);
                __builder2.AddComponentParameter(29, "AriaLabel", _appState.T("Notification"));
                __builder2.AddComponentParameter(30, "Value", ORDER_BY.Notification);
                __builder2.AddComponentParameter(31, "IconClass", "bi bi-bell");
                __builder2.AddComponentParameter(32, "Text", isMobile ? null : _appState.T("Notify"));
                __builder2.AddComponentParameter(33, "Variant", ButtonVariant.Dark);
                __builder2.AddComponentParameter(34, "style", isMobile ? null : "width: 120px;");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        };

        /// <summary>
        /// Sequence numbers are fixed for each source position. Keep them unique and constant when
        /// you edit, or diffing will mismatch elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (List_todo != null)
            {
                // Search SearchForCategoryColor
                if (IsSearchVisible)
                {
                    // Everything in this block is built only while the search bar is toggled on.
                    // The filter values it edits live in SearchForCategoryColor and survive while
                    // it is hidden.
                    __builder.OpenElement(0, "div");
                    __builder.AddAttribute(1, "class", "d-flex flex-wrap flex-lg-nowrap mt-2 bg-light gap-3");

                    __builder.OpenElement(2, "div");
                    __builder.AddAttribute(3, "class", "input-group mt-2 w-auto");

                    __builder.OpenComponent<P11Button>(4);
                    // Clearing empties only the text, hides the bar and queries again. The chosen
                    // category and the archive box keep their values.
                    __builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                    {
                        SearchForCategoryColor.SearchFor = string.Empty;
                        IsSearchVisible = false;
                        await ModifyDataList(SearchForCategoryColor);
                    }));
                    // Clearing is only offered while there is search text.
                    __builder.AddComponentParameter(6, "IsDisabled", string.IsNullOrEmpty(SearchForCategoryColor.SearchFor));
                    __builder.AddComponentParameter(7, "IconClass", "bi bi-x-lg");
                    __builder.AddComponentParameter(8, "CssClass", "input-group-text h-75");
                    __builder.AddComponentParameter(9, "AriaLabel", _appState!.T("Clear"));
                    __builder.AddComponentParameter(10, "Title", _appState.T("Clear"));
                    __builder.AddComponentParameter(11, "ButtonVariant", ButtonVariant.Light);
                    __builder.CloseComponent();

                    __builder.OpenComponent<P11Input<string>>(12);
                    __builder.AddComponentParameter(13, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, async (KeyboardEventArgs e) =>
                    {
                        // Typing only updates SearchFor. The query runs on Enter or when the
                        // search button is pressed.
                        if (e.Key == "Enter")
                        {
                            await ModifyDataList(SearchForCategoryColor);
                        }
                    }));
                    __builder.AddComponentParameter(14, "CssClass", "mt-1");
                    __builder.AddComponentParameter(15, "Label", _appState.T("Search entry"));
                    __builder.AddComponentParameter(16, "UseFloatingLabel", true);
                    __builder.AddComponentParameter(17, "Value", SearchForCategoryColor.SearchFor);
                    // Each keystroke only stores the text. Nothing is queried until Enter or the
                    // search button.
                    __builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { SearchForCategoryColor.SearchFor = value; }));
                    __builder.CloseComponent();

                    __builder.OpenComponent<P11Button>(19);
                    // The button is disabled for empty text, but Enter in the input still runs the
                    // query with an empty SearchFor, which applies no text filter.
                    __builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ModifyDataList(SearchForCategoryColor)));
                    __builder.AddComponentParameter(21, "IsDisabled", string.IsNullOrEmpty(SearchForCategoryColor.SearchFor));
                    __builder.AddComponentParameter(22, "IconClass", "bi bi-search");
                    __builder.AddComponentParameter(23, "AriaLabel", _appState.T("Search"));
                    __builder.AddComponentParameter(24, "CssClass", "input-group-text h-75");
                    __builder.AddComponentParameter(25, "Title", _appState.T("Search"));
                    __builder.AddComponentParameter(26, "ButtonVariant", ButtonVariant.Light);
                    __builder.CloseComponent();

                    __builder.CloseElement();

                    // The filter is built twice. CSS shows the icon-only copy below the md
                    // breakpoint and the labelled copy from md upward. Both copies are bound to
                    // the same SearchForCategoryColor, so they always agree.
                    __builder.OpenElement(27, "div");
                    __builder.AddAttribute(28, "class", "d-md-none");
                    __builder.AddContent(29, CreateCategoryButtonRadio(true));
                    __builder.CloseElement();

                    __builder.OpenElement(30, "div");
                    __builder.AddAttribute(31, "class", "d-none d-md-flex");
                    __builder.AddContent(32, CreateCategoryButtonRadio(false));
                    __builder.CloseElement();

                    // IsArchive is stored in the filter object and is also passed on its own to
                    // LoadByFilter in ModifyDataList. Ticking the box re-queries at once.
                    __builder.OpenComponent<P11Checkbox<bool>>(33);
                    __builder.AddComponentParameter(34, "Value", SearchForCategoryColor.IsArchive);
                    __builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool isChecked) =>
                    {
                        SearchForCategoryColor.IsArchive = isChecked;
                        await ModifyDataList(SearchForCategoryColor);
                    }));
                    __builder.AddComponentParameter(36, "Label", _appState.T("Show archive"));
                    __builder.CloseComponent();

                    __builder.CloseElement();
                }

                // Sort Buttons
                if (IsSortVisible)
                {
                    // Built only while the sort bar is toggled on. As with the filter, the field
                    // selector is rendered twice for mobile and desktop.
                    __builder.OpenElement(37, "div");
                    __builder.AddAttribute(38, "class", "d-flex flex-wrap flex-lg-nowrap gap-2 mt-2");

                    __builder.OpenElement(39, "div");
                    __builder.AddAttribute(40, "class", "d-md-none");
                    __builder.AddContent(41, CreateSortButtonRadio(true));
                    __builder.CloseElement();

                    __builder.OpenElement(42, "div");
                    __builder.AddAttribute(43, "class", "d-none d-md-flex");
                    __builder.AddContent(44, CreateSortButtonRadio(false));
                    __builder.CloseElement();

                    // The mode radio has no mobile variant. Both options always show their
                    // translated text and a fixed width.
                    __builder.OpenComponent<P11ButtonRadio<SORTING_MODE>>(45);
                    __builder.AddComponentParameter(46, "Value", SortingMode);
                    __builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<SORTING_MODE>(this, async (SORTING_MODE val) =>
                    {
                        SortingMode = val;
                        await Sorting(OrderBy, SortingMode);
                    }));
                    // Like the field label, the mode name is used as its translation key, for
                    // example T("Descending").
                    __builder.AddComponentParameter(48, "Label", _appState!.T("Sorting method") + ": " + _appState.T(SortingMode.ToString()));
                    __builder.AddComponentParameter(49, "ButtonVariant", ButtonVariant.Secondary);
                    __builder.AddComponentParameter(50, "ButtonSize", Size.Small);
                    __builder.AddAttribute(51, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.OpenComponent<P11ButtonRadioOption<SORTING_MODE>>(52);
                        __builder2.AddComponentParameter(53, "Value", SORTING_MODE.Ascending);
                        __builder2.AddComponentParameter(54, "Text", _appState.T("ASC"));
                        __builder2.AddComponentParameter(55, "IconClass", "bi bi-sort-alpha-up-alt");
                        __builder2.AddComponentParameter(56, "style", "width: 120px;");
                        __builder2.CloseComponent();

                        __builder2.OpenComponent<P11ButtonRadioOption<SORTING_MODE>>(57);
                        __builder2.AddComponentParameter(58, "Value", SORTING_MODE.Descending);
                        __builder2.AddComponentParameter(59, "Text", _appState.T("DESC"));
                        __builder2.AddComponentParameter(60, "IconClass", "bi bi-sort-alpha-down-alt");
                        __builder2.AddComponentParameter(61, "IconPosition", IconPosition.Right);
                        __builder2.AddComponentParameter(62, "style", "width: 120px;");
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();

                    __builder.CloseElement();
                }

                // Data show
                __builder.OpenComponent<ErrorBoundary>(63);
                // The reminder alerts and the list share one ErrorBoundary, so a render exception
                // in either replaces both with the error content below.
                __builder.AddAttribute(64, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // _notifyItems is filled once on first render and never cleared here. Each
                    // reminder gets its own closable alert.
                    if (_notifyItems != null)
                    {
                        foreach (var item in _notifyItems)
                        {
                            __builder2.OpenComponent<pE.Pages.Alert>(65);
                            __builder2.AddComponentParameter(66, "VisibleAlertTitle", true);
                            __builder2.AddComponentParameter(67, "AlertTitle", _appState!.T("Notification"));
                            // The text joins the reminder time, the entry name and the entry's
                            // Tasks text, for example "time - Shopping: milk, bread".
                            __builder2.AddComponentParameter(68, "AlertText", $"{item.RecordDateTimeUI} - {item.DisplayName}: {item.Tasks}");
                            __builder2.AddComponentParameter(69, "ShowCloseButton", true);
                            __builder2.AddComponentParameter(70, "VisibleDokuButton", false);
                            __builder2.CloseComponent();
                        }
                    }

                    __builder2.OpenElement(71, "div");
                    __builder2.AddAttribute(72, "class", "mb-5");

                    // Only the first _appState.TOP entries are rendered, even though the whole
                    // filtered list is kept and sorted.
                    foreach (var item in List_todo.Take(_appState!.TOP))
                    {
                        // An unknown color leaves category at its default value, so the icon
                        // switch below may draw no icon or the icon of the first enum member.
                        _colorToCategory.TryGetValue(item.CategoryColor, out TODO_CATEGORY category);

                        // One accordion panel per rendered entry. Its expanded state lives on the
                        // entry as Int__isExpanded, so it is lost whenever Load replaces
                        // List_todo.
                        __builder2.OpenComponent<P11AccordionPanel>(73);
                        __builder2.AddComponentParameter(74, "ToggleButtonPosition", IconPosition.Left);
                        __builder2.AddComponentParameter(75, "CssClassHeaderSubContent", "fs-6 fw-normal");
                        __builder2.AddComponentParameter(76, "OnAccordionOpened", EventCallback.Factory.Create(this, async () =>
                        {
                            // Expanding one entry collapses all the others, matched by UnixTS.
                            // This matches the single shared List_tasks.
                            List_todo!.ForEach(x =>
                            {
                                if (x.UnixTS != item.UnixTS) x.Int__isExpanded = false;
                            });

                            await LoadTasks(item);
                        }));
                        // Entries without tasks hide the toggle. A click on their name then ticks
                        // the entry itself instead of expanding it.
                        __builder2.AddComponentParameter(77, "ToggleButtonHide", item.Int__IsEmpty);
                        // The stored category color is used directly as the panel background, so
                        // an entry with an unknown color still shows that color.
                        __builder2.AddComponentParameter(78, "style", "margin-top: 7px; background:" + item.CategoryColor + ";");
                        __builder2.AddComponentParameter(79, "IsExpanded", item.Int__isExpanded);
                        // Two-way binding: a toggle by the panel writes back into the entry, and a
                        // change made to the flag in code is passed back on the next render.
                        __builder2.AddComponentParameter(80, "IsExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { item.Int__isExpanded = value; }));

                        __builder2.AddAttribute(81, "HeaderContent", (RenderFragment)(__builder3 =>
                        {
                            __builder3.OpenElement(82, "div");
                            __builder3.AddAttribute(83, "class", "d-flex flex-column gap-2 mt-2 w-100");

                            __builder3.OpenElement(84, "div");
                            __builder3.AddAttribute(85, "class", "d-flex flex-wrap gap-2");

                            // Migration buttons are hidden on entries shared from another user.
                            if (item.Int__MigrationToSqLite && !item.Int__IsSharingFrom)
                            {
                                // Shown when the entry waits to move from cloud to device. It is
                                // disabled while the entry's edit form is open.
                                __builder3.OpenComponent<P11Button>(86);
                                __builder3.AddComponentParameter(87, "IsDisabled", item.Int__IsEdit);
                                // The full List_todo is passed, not only the rendered TOP rows, so
                                // the "all pending" choice can include entries that are not on
                                // screen.
                                __builder3.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Migration(item, List_todo!, true)));
                                __builder3.AddComponentParameter(89, "IconClass", "bi bi-cloud-download fs-5 text-danger");
                                __builder3.AddComponentParameter(90, "AriaLabel", _appState.T("Download from cloud"));
                                __builder3.AddComponentParameter(91, "Title", _appState.T("Download from cloud"));
                                __builder3.AddComponentParameter(92, "ButtonVariant", ButtonVariant.None);
                                __builder3.CloseComponent();
                            }

                            if (item.Int__MigrationToMSSQL && !item.Int__IsSharingFrom)
                            {
                                // The upload counterpart. Migration receives false, which selects
                                // the device-to-cloud direction.
                                __builder3.OpenComponent<P11Button>(93);
                                __builder3.AddComponentParameter(94, "IsDisabled", item.Int__IsEdit);
                                __builder3.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Migration(item, List_todo!, false)));
                                __builder3.AddComponentParameter(96, "IconClass", "bi bi-box-arrow-up fs-5 text-danger");
                                __builder3.AddComponentParameter(97, "AriaLabel", _appState.T("Upload to the cloud"));
                                __builder3.AddComponentParameter(98, "Title", _appState.T("Upload to the cloud"));
                                __builder3.AddComponentParameter(99, "ButtonVariant", ButtonVariant.None);
                                __builder3.CloseComponent();
                            }

                            // Add-task button. It is disabled while a new entry is unsaved, while
                            // the entry waits to migrate, and for entries shared from another
                            // user.
                            __builder3.OpenComponent<P11Button>(100);
                            __builder3.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                            {
                                item.Int__AddNewTask = true;
                                item.Int__isExpanded = true;
                                // The placeholder task is appended to the current List_tasks.
                                // LoadTasks later rebuilds it from Int__AddNewTask, which is set
                                // to true here.
                                LockByAddNewTask = true;

                                // List_tasks is still null until some entry has been expanded or
                                // loaded.
                                if (List_tasks == null)
                                {
                                    List_tasks = new List<TasksModel>();
                                }

                                // The placeholder has no ID set and carries this second's
                                // LastUpdateUnixTS. The cancel handler of TasksForm finds it by
                                // both values.
                                List_tasks.Add(new TasksModel
                                {
                                    Int__isExpanded = true,
                                    Todo_UnixTS = item.UnixTS,
                                    AuthUsers_UnixTS = _appState!.UnixTS,
                                    LastUpdateUnixTS = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                                });

                                // This renders the placeholder before LoadTasks awaits the
                                // service. If the entry's Tasks text is empty, LoadTasks keeps
                                // List_tasks as it is, so this placeholder stays. Otherwise
                                // LoadTasks rebuilds the list with a fresh placeholder and clears
                                // Int__AddNewTask.
                                StateHasChanged();
                                await LoadTasks(item);
                            }));
                            __builder3.AddComponentParameter(102, "Style", "border-radius: 40px 10px 40px 10px;");
                            __builder3.AddComponentParameter(103, "IconClass", "bi bi-plus-circle fs-5");
                            __builder3.AddComponentParameter(104, "AriaLabel", _appState.T("Add task"));
                            __builder3.AddComponentParameter(105, "Title", _appState.T("Add task"));
                            // Unlike the edit button, this button is not disabled by an open edit
                            // form.
                            __builder3.AddComponentParameter(106, "IsDisabled", LockByAddNewTodo || item.Int__MigrationToSqLite || item.Int__MigrationToMSSQL || item.Int__IsSharingFrom);
                            __builder3.AddComponentParameter(107, "ButtonVariant", ButtonVariant.Light);
                            __builder3.CloseComponent();

                            // Edit button. It is disabled while the entry is already being edited,
                            // while a new entry is unsaved, while a migration is pending, and for
                            // shared entries.
                            __builder3.OpenComponent<P11Button>(108);
                            __builder3.AddComponentParameter(109, "IsDisabled", item.Int__IsEdit || LockByAddNewTodo || item.Int__MigrationToSqLite || item.Int__MigrationToMSSQL || item.Int__IsSharingFrom);
                            __builder3.AddComponentParameter(110, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                            {
                                item.Int__IsEdit = true;
                                // AddOrUpdate replaces any clone kept from an earlier edit, so
                                // each edit starts from the listed values at the moment of the
                                // click.
                                _editClones.AddOrUpdate(item, (TodoModel)item.Clone());
                                item.Int__isSpinner_Edit = true;
                                // The short delay lets the spinner render once before the edit
                                // form replaces it.
                                await Task.Delay(150);
                                item.Int__isSpinner_Edit = false;
                                StateHasChanged();
                            }));
                            __builder3.AddComponentParameter(111, "Style", "border-radius: 40px 10px 40px 10px;");
                            __builder3.AddComponentParameter(112, "IconClass", "bi bi-pencil-square fs-5");
                            __builder3.AddComponentParameter(113, "AriaLabel", _appState.T("Edit todo"));
                            __builder3.AddComponentParameter(114, "Title", _appState.T("Edit todo"));
                            __builder3.AddComponentParameter(115, "ButtonVariant", ButtonVariant.Light);
                            __builder3.CloseComponent();

                            // Sharing needs a connection, so the button is only rendered while
                            // online.
                            if (_appState!.IsInternetConnected)
                            {
                                // Share button. Disabling it while Int__IsSharing is set keeps the
                                // sharing panel from being reopened over itself.
                                __builder3.OpenComponent<P11Button>(116);
                                __builder3.AddComponentParameter(117, "Style", "border-radius: 40px 10px 40px 10px;");
                                __builder3.AddComponentParameter(118, "IsDisabled", item.Int__IsSharing || LockByAddNewTodo || item.Int__IsSharingFrom);
                                __builder3.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                                {
                                    // Int__IsSharing makes HeaderSubContent show the spinner and
                                    // then SharingInfo. The 150 ms delay mirrors the edit button.
                                    item.Int__IsSharing = true;
                                    item.Int__isSpinner_Sharing = true;
                                    await Task.Delay(150);
                                    item.Int__isSpinner_Sharing = false;
                                    StateHasChanged();
                                }));
                                __builder3.AddComponentParameter(120, "IconClass", "bi bi-share fs-5");
                                __builder3.AddComponentParameter(121, "AriaLabel", _appState.T("Sharing todo"));
                                __builder3.AddComponentParameter(122, "Title", _appState.T("Sharing todo"));
                                __builder3.AddComponentParameter(123, "ButtonVariant", ButtonVariant.Light);
                                __builder3.CloseComponent();
                            }

                            __builder3.OpenElement(124, "div");
                            __builder3.AddAttribute(125, "class", "d-flex flex-column gap-2");

                            // Exactly one icon is drawn for each of the four known colors. Each
                            // icon carries a translated tooltip in a strong element.
                            switch (category)
                            {
                                case TODO_CATEGORY.Urgent:
                                    __builder3.OpenElement(126, "i");
                                    __builder3.AddAttribute(127, "class", "bi bi-exclamation-triangle fs-6 text-danger w3-tooltip");
                                    __builder3.OpenElement(128, "strong");
                                    __builder3.AddAttribute(129, "class", "w3-tooltiptext");
                                    __builder3.AddContent(130, _appState.T("Urgent"));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    break;

                                case TODO_CATEGORY.Pending:
                                    __builder3.OpenElement(131, "i");
                                    __builder3.AddAttribute(132, "class", "bi bi-clock fs-6 text-warning w3-tooltip");
                                    __builder3.OpenElement(133, "strong");
                                    __builder3.AddAttribute(134, "class", "w3-tooltiptext");
                                    __builder3.AddContent(135, _appState.T("Pending"));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    break;

                                case TODO_CATEGORY.Optional:
                                    __builder3.OpenElement(136, "i");
                                    __builder3.AddAttribute(137, "class", "bi bi-question-diamond fs-6 text-success w3-tooltip");
                                    __builder3.OpenElement(138, "strong");
                                    __builder3.AddAttribute(139, "class", "w3-tooltiptext");
                                    __builder3.AddContent(140, _appState.T("Optional"));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    break;

                                case TODO_CATEGORY.Other:
                                    __builder3.OpenElement(141, "i");
                                    __builder3.AddAttribute(142, "class", "bi bi-folder-symlink fs-6 text-dark w3-tooltip");
                                    __builder3.OpenElement(143, "strong");
                                    __builder3.AddAttribute(144, "class", "w3-tooltiptext");
                                    __builder3.AddContent(145, _appState.T("Other"));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    break;
                            }

                            // The shared marker follows the same connectivity rule as the share
                            // button, so offline a shared entry looks like an own entry except for
                            // its disabled controls.
                            if (item.Int__IsSharingFrom && _appState.IsInternetConnected)
                            {
                                __builder3.OpenElement(146, "i");
                                __builder3.AddAttribute(147, "class", "bi bi-share-fill fs-6 text-dark w3-tooltip");
                                __builder3.OpenElement(148, "strong");
                                __builder3.AddAttribute(149, "class", "w3-tooltiptext");
                                __builder3.AddContent(150, _appState.T("Shared entry"));
                                __builder3.CloseElement();
                                __builder3.CloseElement();
                            }

                            __builder3.CloseElement();
                            __builder3.CloseElement();

                            __builder3.AddMarkupContent(151, "<div class=\"w-100 border-top\"></div>");

                            // An entry without a DisplayName gets no label. Such an entry cannot
                            // be ticked or toggled by a click on its name.
                            if (!string.IsNullOrEmpty(item.DisplayName))
                            {
                                __builder3.OpenComponent<P11Label>(152);
                                __builder3.AddComponentParameter(153, "ShowDevelopmentErrors", false);
                                __builder3.AddComponentParameter(154, "Text", item.DisplayName);
                                __builder3.AddComponentParameter(155, "AriaLabel", string.IsNullOrEmpty(item.DisplayName) ? _appState!.T("Put todo") : item.DisplayName);
                                __builder3.AddComponentParameter(156, "Strikethrough", item.IsChecked);
                                __builder3.AddComponentParameter(157, "CssClass", "ms-1 fw-bold w-100");
                                __builder3.AddComponentParameter(158, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                                {
                                    // Shared-from entries always take the toggle path, even when
                                    // they are empty, so a user can never tick another user's
                                    // entry here. Tasks are loaded only when the click opens the
                                    // panel.
                                    if (item.Int__IsEmpty && !item.Int__IsSharingFrom)
                                    {
                                        // The tick is flipped locally before the save, so the
                                        // strikethrough shows at once. SaveIsChecked decides
                                        // whether a full reload follows.
                                        item.IsChecked = !item.IsChecked;
                                        await SaveIsChecked(item);
                                    }
                                    else
                                    {
                                        item.Int__isExpanded = !item.Int__isExpanded;
                                        if (item.Int__isExpanded)
                                        {
                                            await LoadTasks(item);
                                        }
                                    }

                                    StateHasChanged();
                                }));
                                __builder3.CloseComponent();
                            }

                            __builder3.CloseElement();
                        }));

                        // Holds the edit form and the sharing panel under the header. The two
                        // flags are independent, so both can be shown at once.
                        __builder2.AddAttribute(159, "HeaderSubContent", (RenderFragment)(__builder3 =>
                        {
                            if (item.Int__IsEdit)
                            {
                                // True only during the 150 ms pause after the edit click.
                                if (item.Int__isSpinner_Edit)
                                {
                                    __builder3.OpenElement(160, "div");
                                    __builder3.AddAttribute(161, "class", "d-flex justify-content-center align-items-center");
                                    __builder3.AddAttribute(162, "style", "height: 200px;");
                                    __builder3.OpenElement(163, "div");
                                    __builder3.AddAttribute(164, "class", "spinner-border text-primary");
                                    __builder3.AddAttribute(165, "role", "status");
                                    __builder3.OpenElement(166, "span");
                                    __builder3.AddAttribute(167, "class", "visually-hidden");
                                    __builder3.AddContent(168, _appState!.T("Loading..."));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                }
                                else
                                {
                                    // The form receives three callbacks. Cancel goes to
                                    // OnCancelNewTodo, save to OnSaveNewTodo and delete to
                                    // OnReload, and each of them clears LockByAddNewTodo.
                                    __builder3.OpenComponent<TodoFormItem>(169);
                                    // The form gets one clone per edit, kept across renders, so edits
                                    // do not touch the listed item until a save reloads the list.
                                    __builder3.AddComponentParameter(170, "Item", _editClones.GetValue(item, x => (TodoModel)x.Clone()));
                                    // LockByAddNewTodo tells the form whether this is the newly
                                    // added, unsaved entry.
                                    __builder3.AddComponentParameter(171, "IsNewItem", LockByAddNewTodo);
                                    // OnCancelNewTodo is used for existing entries too. Clearing
                                    // the lock there is harmless, and OnCancelbyItem removes the
                                    // row only when its ID is 0.
                                    __builder3.AddComponentParameter(172, "OnClickCancel", EventCallback.Factory.Create<TodoModel>(this, OnCancelNewTodo));
                                    __builder3.AddComponentParameter(173, "OnClickSave", EventCallback.Factory.Create<TodoModel>(this, OnSaveNewTodo));
                                    // A delete only needs the lock cleared and the list reloaded,
                                    // so the deleted item passed to OnReload is ignored.
                                    __builder3.AddComponentParameter(174, "OnClickDelete", EventCallback.Factory.Create<TodoModel>(this, OnReload));
                                    __builder3.CloseComponent();
                                }
                            }

                            if (item.Int__IsSharing)
                            {
                                if (item.Int__isSpinner_Sharing)
                                {
                                    __builder3.OpenElement(175, "div");
                                    __builder3.AddAttribute(176, "class", "d-flex justify-content-center align-items-center");
                                    __builder3.AddAttribute(177, "style", "height: 200px;");
                                    __builder3.OpenElement(178, "div");
                                    __builder3.AddAttribute(179, "class", "spinner-border text-primary");
                                    __builder3.AddAttribute(180, "role", "status");
                                    __builder3.OpenElement(181, "span");
                                    __builder3.AddAttribute(182, "class", "visually-hidden");
                                    __builder3.AddContent(183, _appState!.T("Loading..."));
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                }
                                else
                                {
                                    // SharingInfo works from the entry's UnixTS alone and reports
                                    // back through OnClickSave with a flag that tells whether a
                                    // reload is needed.
                                    __builder3.OpenComponent<pE.Pages.SharingInfo>(184);
                                    __builder3.AddComponentParameter(185, "UnixTS", item.UnixTS);
                                    __builder3.AddComponentParameter(186, "ShareExternally", isShareExternallySupported);
                                    __builder3.AddComponentParameter(187, "OnClickSave", EventCallback.Factory.Create<bool>(this, async (bool reload) =>
                                    {
                                        await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                                        item.Int__IsSharing = false;

                                        // SharingInfo reports whether stored data changed. Only
                                        // then is the list re-queried; otherwise the page just
                                        // re-renders.
                                        if (reload)
                                        {
                                            await Load();
                                        }
                                        else
                                        {
                                            StateHasChanged();
                                        }
                                    }));
                                    __builder3.AddComponentParameter(188, "OnClickCancel", EventCallback.Factory.Create<TodoModel>(this, () =>
                                    {
                                        item.Int__IsSharing = false;
                                        StateHasChanged();
                                    }));
                                    __builder3.CloseComponent();
                                }
                            }
                        }));

                        // Tasks are rendered from the single shared List_tasks. When another entry
                        // was loaded last, this panel shows none of its own tasks until LoadTasks
                        // runs for it again.
                        __builder2.AddAttribute(189, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            if (List_tasks != null || item.Int__AddNewTask)
                            {
                                foreach (var item_sub in List_tasks!.Where(x => x.Todo_UnixTS == item.UnixTS))
                                {
                                    // A task inherits the shared flag from its entry, so its own
                                    // toggle, tick and migration controls follow the entry.
                                    item_sub.Int__IsSharingFrom = item.Int__IsSharingFrom;

                                    __builder3.AddMarkupContent(190, "<hr style=\"color: darkgray;\">");

                                    // Each task gets a nested accordion panel whose body is the
                                    // TasksForm. Its expanded state is stored on the task itself.
                                    __builder3.OpenComponent<P11AccordionPanel>(191);
                                    __builder3.AddComponentParameter(192, "ToggleButtonPosition", IconPosition.Right);
                                    __builder3.AddComponentParameter(193, "LabelTypography", LabelTypography.H3);
                                    // The toggle is hidden for tasks of shared entries, so their
                                    // TasksForm is not offered to open.
                                    __builder3.AddComponentParameter(194, "ToggleButtonHide", item.Int__IsSharingFrom);
                                    __builder3.AddComponentParameter(195, "IsExpanded", item_sub.Int__isExpanded);
                                    __builder3.AddComponentParameter(196, "IsExpandedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { item_sub.Int__isExpanded = value; }));

                                    __builder3.AddAttribute(197, "HeaderContent", (RenderFragment)(__builder4 =>
                                    {
                                        __builder4.OpenElement(198, "div");
                                        __builder4.AddAttribute(199, "class", "d-flex flex-wrap gap-4 mt-2 ms-2 mb-4");

                                        // Task-level download. It is disabled while the task's
                                        // form is open, so a migration cannot start over an
                                        // unsaved edit.
                                        if (item_sub.Int__MigrationToSqLite && !item.Int__IsSharingFrom)
                                        {
                                            __builder4.OpenComponent<P11Button>(200);
                                            __builder4.AddComponentParameter(201, "IsDisabled", item_sub.Int__isExpanded);
                                            // Only the tasks of this entry are passed, so the "all
                                            // pending" choice stays within one entry.
                                            __builder4.AddComponentParameter(202, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await MigrationSub(item, item_sub, List_tasks?.Where(x => x.Todo_UnixTS == item.UnixTS).ToList()!, true)));
                                            __builder4.AddComponentParameter(203, "IconClass", "bi bi-cloud-download fs-5 text-danger");
                                            __builder4.AddComponentParameter(204, "AriaLabel", _appState!.T("Download from cloud"));
                                            __builder4.AddComponentParameter(205, "Title", _appState.T("Download from cloud"));
                                            __builder4.AddComponentParameter(206, "ButtonVariant", ButtonVariant.None);
                                            __builder4.CloseComponent();
                                        }

                                        // Task-level upload. It takes the same filtered task list
                                        // as the download button and passes false for the
                                        // device-to-cloud direction.
                                        if (item_sub.Int__MigrationToMSSQL && !item.Int__IsSharingFrom)
                                        {
                                            __builder4.OpenComponent<P11Button>(207);
                                            __builder4.AddComponentParameter(208, "IsDisabled", item_sub.Int__isExpanded);
                                            __builder4.AddComponentParameter(209, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await MigrationSub(item, item_sub, List_tasks?.Where(x => x.Todo_UnixTS == item.UnixTS).ToList()!, false)));
                                            __builder4.AddComponentParameter(210, "IconClass", "bi bi-box-arrow-up fs-5 text-danger");
                                            __builder4.AddComponentParameter(211, "AriaLabel", _appState!.T("Upload to the cloud"));
                                            __builder4.AddComponentParameter(212, "Title", _appState.T("Upload to the cloud"));
                                            __builder4.AddComponentParameter(213, "ButtonVariant", ButtonVariant.None);
                                            __builder4.CloseComponent();
                                        }

                                        // ValueChanged passes the new value straight to
                                        // SaveIsChecked without writing it into item_sub first.
                                        // The box shows the stored state again after LoadTasks.
                                        __builder4.OpenComponent<P11Checkbox<bool>>(214);
                                        __builder4.AddComponentParameter(215, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool isChecked) =>
                                        {
                                            await SaveIsChecked(item, item_sub, isChecked);
                                        }));
                                        __builder4.AddComponentParameter(216, "Value", item_sub.IsChecked);
                                        __builder4.AddComponentParameter(217, "Label", _appState!.T("done"));
                                        __builder4.AddComponentParameter(218, "CssClass", "mt-2");
                                        // Disabled for shared entries, matching the early return
                                        // in the label's click handler below.
                                        __builder4.AddComponentParameter(271, "Disabled", item.Int__IsSharingFrom);
                                        __builder4.CloseComponent();

                                        __builder4.OpenComponent<P11Label>(219);
                                        __builder4.AddComponentParameter(220, "CssClass", "mt-2");
                                        // A click on the task name toggles the tick locally and
                                        // then saves it. For shared entries it returns before
                                        // changing anything.
                                        __builder4.AddComponentParameter(221, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                                        {
                                            if (item.Int__IsSharingFrom) { return; }
                                            item_sub.IsChecked = !item_sub.IsChecked;
                                            await SaveIsChecked(item, item_sub, item_sub.IsChecked);
                                        }));
                                        __builder4.AddComponentParameter(222, "Strikethrough", item_sub.IsChecked);
                                        __builder4.AddAttribute(223, "ChildContent", (RenderFragment)(__builder5 =>
                                        {
                                            __builder5.AddContent(224, item_sub.DisplayName);
                                        }));
                                        __builder4.CloseComponent();

                                        if (!string.IsNullOrEmpty(item_sub.imgJpegThumbnail))
                                        {
                                            __builder4.OpenElement(225, "img");
                                            // The thumbnail is inlined as a data URI. Its MIME
                                            // type is detected from the base64 content, so
                                            // thumbnails are not assumed to be JPEG.
                                            __builder4.AddAttribute(226, "src", "data:" + Appl.DetectMimeFromBase64(item_sub.imgJpegThumbnail!) + ";base64," + item_sub.imgJpegThumbnail);
                                            __builder4.AddAttribute(227, "class", "img-thumbnail");
                                            __builder4.AddAttribute(228, "style", "max-height: 56px; cursor: pointer;");
                                            // The full image is fetched lazily on click.
                                            // CloseImgJpegPreview clears it again, so only
                                            // thumbnails stay in memory.
                                            __builder4.AddAttribute(229, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                                            {
                                                await LoadImgJpeg(item_sub);
                                                // The preview opens only when LoadImgJpeg has set
                                                // imgJpeg. On a failed load the error box appears
                                                // and the modal stays closed.
                                                item_sub.Int__isPreviewOpen = !string.IsNullOrEmpty(item_sub.imgJpeg);
                                            }));
                                            __builder4.CloseElement();
                                        }

                                        __builder4.CloseElement();
                                    }));

                                    __builder3.AddAttribute(230, "ChildContent", (RenderFragment)(__builder4 =>
                                    {
                                        __builder4.OpenElement(231, "div");
                                        __builder4.AddAttribute(232, "class", "card mt-2");
                                        __builder4.OpenElement(233, "div");
                                        __builder4.AddAttribute(234, "class", "card-body");

                                        // TasksForm edits item_sub, the object held in List_tasks.
                                        // Its callbacks pass back the task to save or delete.
                                        __builder4.OpenComponent<TasksForm>(235);
                                        __builder4.AddComponentParameter(236, "item", item_sub);
                                        // The same LockByAddNewTask is passed to every TasksForm.
                                        // While a new task is pending, every task form on screen
                                        // receives IsNewItem true.
                                        __builder4.AddComponentParameter(237, "IsNewItem", LockByAddNewTask);
                                        __builder4.AddComponentParameter(238, "OnClickSave", EventCallback.Factory.Create<TasksModel>(this, async (TasksModel itemSubClone) =>
                                        {
                                            // LockByAddNewTask is cleared after SaveDataSub
                                            // returns, whatever its outcome, because SaveDataSub
                                            // reports failures itself and does not throw.
                                            await SaveDataSub(item, itemSubClone);
                                            LockByAddNewTask = false;
                                            StateHasChanged();
                                        }));
                                        __builder4.AddComponentParameter(239, "OnClickDelete", EventCallback.Factory.Create<TasksModel>(this, async (TasksModel itemSubClone) =>
                                        {
                                            // A task delete ends with a full Load in
                                            // DeleteDataSub, since the entry may now have no tasks
                                            // and change its layout.
                                            await DeleteDataSub(item, itemSubClone);
                                            LockByAddNewTask = false;
                                            StateHasChanged();
                                        }));
                                        __builder4.AddComponentParameter(240, "OnClickCancel", EventCallback.Factory.Create(this, () =>
                                        {
                                            // Cancel drops only unsaved tasks (ID 0) whose
                                            // LastUpdateUnixTS matches this one. Two placeholders
                                            // created in the same second would both be removed.
                                            // Cancelling the placeholder ends the add-task state.
                                            List_tasks!.RemoveAll(x => x.ID == 0 && x.LastUpdateUnixTS == item_sub.LastUpdateUnixTS);
                                            // For a saved task, cancel only collapses the panel.
                                            // Both add-task flags are reset only when the
                                            // cancelled task was the unsaved placeholder.
                                            if (item_sub.ID == 0) { item.Int__AddNewTask = false; LockByAddNewTask = false; }
                                            item_sub.Int__isExpanded = false;
                                            StateHasChanged();
                                        }));
                                        __builder4.CloseComponent();

                                        __builder4.CloseElement();
                                        __builder4.CloseElement();
                                    }));

                                    __builder3.CloseComponent();

                                    // The modal needs both a thumbnail and the open flag. The flag
                                    // is raised only when LoadImgJpeg has set imgJpeg.
                                    if (!string.IsNullOrEmpty(item_sub.imgJpegThumbnail) && item_sub.Int__isPreviewOpen)
                                    {
                                        // The modal is created only while a preview is open. It is
                                        // removed from the tree again when the flag drops.
                                        __builder3.OpenComponent<P11ModalNative>(241);
                                        // The modal id is the component-wide _idGuid. Only one
                                        // modal is expected at a time, because each one needs its
                                        // own open flag.
                                        __builder3.AddComponentParameter(242, "Id", _idGuid);
                                        __builder3.AddComponentParameter(243, "NativeDevice", _appState!.NativeDeviceType);
                                        __builder3.AddComponentParameter(244, "ShowHeaderSeparator", true);
                                        __builder3.AddComponentParameter(245, "CloseButtonText", _appState.T("Back"));
                                        // Only on an iPhone device does the back button get a
                                        // chevron icon. Other devices get the text alone.
                                        __builder3.AddComponentParameter(246, "CloseButtonIconCss", _appState.NativeDeviceType == NativeDevice.IPHONE ? "bi bi-chevron-left" : null);
                                        __builder3.AddComponentParameter(247, "AriaLabelledby", "modalTitle1Todo");
                                        // Closing the modal clears the full image through
                                        // CloseImgJpegPreview, so only the thumbnail stays on the
                                        // task.
                                        __builder3.AddComponentParameter(248, "OnClose", EventCallback.Factory.Create(this, async () => await CloseImgJpegPreview(item_sub)));
                                        __builder3.AddComponentParameter(249, "ShowDevelopmentErrors", true);
                                        __builder3.AddComponentParameter(250, "Visible", item_sub.Int__isPreviewOpen);
                                        __builder3.AddComponentParameter(251, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { item_sub.Int__isPreviewOpen = value; }));
                                        __builder3.AddAttribute(252, "HeaderContent", (RenderFragment)(__builder4 =>
                                        {
                                            __builder4.OpenElement(253, "h5");
                                            __builder4.AddAttribute(254, "id", "modalTitle1Todo");
                                            __builder4.AddAttribute(255, "class", "modal-title");
                                            __builder4.AddContent(256, item_sub.DisplayName);
                                            __builder4.CloseElement();
                                        }));
                                        __builder3.AddAttribute(257, "BodyContent", (RenderFragment)(__builder4 =>
                                        {
                                            __builder4.OpenElement(258, "img");
                                            // The full image uses the same data URI pattern as the
                                            // thumbnail, built from imgJpeg, which LoadImgJpeg has
                                            // filled.
                                            __builder4.AddAttribute(259, "src", "data:" + Appl.DetectMimeFromBase64(item_sub.imgJpeg!) + ";base64," + item_sub.imgJpeg!);
                                            __builder4.AddAttribute(260, "class", "img-fluid");
                                            __builder4.AddAttribute(261, "style", "object-fit: contain;");
                                            __builder4.AddAttribute(262, "alt", _appState!.T("Image"));
                                            __builder4.CloseElement();
                                        }));
                                        __builder3.AddAttribute(263, "FooterContent", (RenderFragment)(__builder4 => { }));
                                        __builder3.CloseComponent();
                                    }
                                }
                            }
                        }));

                        __builder2.CloseComponent();
                    }

                    __builder2.CloseElement();
                }));

                // A render exception inside the list shows its message and stack trace in place of
                // the list, without tearing down the page.
                __builder.AddAttribute(264, "ErrorContent", (RenderFragment<Exception>)(ex => __builder2 =>
                {
                    // The error message and stack trace are shown as plain content in an alert.
                    // The stack trace keeps its line breaks inside pre.
                    __builder2.OpenElement(265, "div");
                    __builder2.AddAttribute(266, "class", "alert alert-danger");
                    __builder2.AddMarkupContent(267, "<strong>Render Error:</strong> ");
                    __builder2.AddContent(268, ex.Message);
                    __builder2.OpenElement(269, "pre");
                    __builder2.AddContent(270, ex.StackTrace);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }));

                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// These handlers let toolbar actions outside this component (add, search toggle, sort
        /// toggle, refresh, language) drive it.
        /// </summary>
        protected override void OnInitialized()
        {
            _appState!.OnAddNewTodo += AddNewTodo;
            _appState!.OnSearchTodo += SearchTodo;
            _appState!.OnSortTodo += SortTodo;
            // The refresh event carries the UnixTS of an entry. OnReloadByUnixTS reloads
            // everything and re-expands that entry.
            _appState!.OnRefreshTodoUnixTSAsync += OnReloadByUnixTS;
            // A language change needs only a re-render, because every label is translated through
            // T at build time.
            _appState!.OnLanguageHasChanged += HandleStateChange;
        }

        /// <summary>
        /// Removes exactly the handlers added in OnInitialized. Without this, the app state would
        /// keep this disposed component alive and keep calling it.
        /// </summary>
        public void Dispose()
        {
            _appState!.OnAddNewTodo -= AddNewTodo;
            _appState!.OnSearchTodo -= SearchTodo;
            _appState!.OnSortTodo -= SortTodo;
            _appState!.OnRefreshTodoUnixTSAsync -= OnReloadByUnixTS;
            _appState!.OnLanguageHasChanged -= HandleStateChange;
        }

        /// <summary>
        /// Loading happens after the first render so that JS interop (the share check) is
        /// available.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // All first-render work shares this try. An exception thrown here outside Load skips
            // the share check and the final StateHasChanged and shows the error box instead.
            try
            {
                if (firstRender)
                {
                    // The list loads before the reminder query, so List_todo becomes non-null and
                    // the page renders even if the reminder query fails later.
                    await Load();

                    // Seconds since the Unix epoch in UTC, passed as a string parameter. For
                    // example, 1700000000 is sent as "1700000000".
                    string unixTSNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();

                    // The keys are passed as named query parameters. The user's UnixTS and the
                    // current time select that user's reminders relative to now.
                    var parLocal = new Dictionary<string, string>
                    {
                        { "@Case_", "SelectNotifyPending>>Todo" },
                        { "@AuthUsers_UnixTS", _appState!.UnixTS },
                        { "@RecordDateTimeUnix", unixTSNow }
                    };

                    var tmpItemLocal = await _dam!.ReadData<TodoModel>(parLocal);

                    // Alerts are set only on a clean, non-empty result. An error or empty result
                    // leaves _notifyItems null and shows nothing.
                    if (tmpItemLocal is not null && string.IsNullOrEmpty(tmpItemLocal.out_err) && tmpItemLocal.out_list is not null && tmpItemLocal.out_list.Count > 0)
                    {
                        _notifyItems = tmpItemLocal.out_list;
                    }

                    if (_appState != null)
                    {
                        // Native apps always support external sharing. In the browser the JS share
                        // helper is asked.
                        if (_appState.IsNativeApp == true)
                        {
                            isShareExternallySupported = true;
                        }
                        else
                        {
                            // The helper is called by name through JS interop and must return a
                            // bool. A missing helper throws, and the catch below reports it.
                            isShareExternallySupported = await _jsRuntime!.InvokeAsync<bool>("pE_Web.share.isSupported");
                        }
                    }

                    // A manual re-render is needed here, because OnAfterRenderAsync does not
                    // re-render by itself after the reminders and the share flag change.
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        protected void HandleStateChange()
        {
            // App-state events may fire off the renderer's sync context, so the render is
            // marshalled through InvokeAsync.
            _ = InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Called from the app-state search event. The flag only decides whether the filter bar is
        /// rendered.
        /// </summary>
        private void SearchTodo()
        {
            IsSearchVisible = !IsSearchVisible;

            StateHasChanged();
        }

        /// <summary>
        /// Called from the app-state sort event. Sorting itself runs only when a sort radio changes
        /// or the list is reloaded.
        /// </summary>
        private void SortTodo()
        {
            IsSortVisible = !IsSortVisible;

            StateHasChanged();
        }

        /// <summary>
        /// Re-queries the list with the serialized filter, replaces List_todo and publishes counts.
        /// The current sort choice is applied to the fresh list.
        /// </summary>
        private async Task ModifyDataList(SearchForCategoryColorModel searchForCategoryColor)
        {
            try
            {
                // The filter is serialized with the source-generated JsonContext, so
                // SearchForCategoryColorModel must stay registered there.
                string itemStr = JsonSerializer.Serialize(searchForCategoryColor, JsonContext.Default.SearchForCategoryColorModel);
                // IsArchive is passed next to the JSON that already contains it. LoadByFilter
                // receives both.
                ReadModel<TodoModel>? result = await _todoService!.LoadByFilter(itemStr, searchForCategoryColor.IsArchive);

                // A null result or a null out_list counts as failure. List_todo keeps its previous
                // value, and on the very first load it stays null, so nothing renders.
                if (result != null && result.out_list != null)
                {
                    // The success toast appears only when rows came back. An empty result replaces
                    // the list silently.
                    if (result.out_list!.Count > 0)
                    {
                        await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully loaded."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                        List_todo = result.out_list!;
                    }
                    else
                    {
                        // An empty result becomes an empty list, not null, so the filter and sort
                        // bars still render and the user can change the filter.
                        List_todo = new List<TodoModel>();
                    }

                    // The filter and total counts come from the first row. An empty list reports 0
                    // for both.
                    _appState!.RecordCounts = new TodoCountModel
                    {
                        Top = List_todo.Count(),
                        CountFilter = List_todo.FirstOrDefault()?.Int__CountFilter ?? 0,
                        CountAll = List_todo.FirstOrDefault()?.Int__CountAll ?? 0
                    };
                    // The fresh list is re-sorted by the current choice, so a reload keeps the
                    // user's order. New rows from AddNewTodo are not protected from this.
                    await Sorting(OrderBy, SortingMode);
                }
                else
                {
                    // When the service returns no error text, the failing call name is shown
                    // instead.
                    string err = result != null && !string.IsNullOrEmpty(result.out_err) ? result.out_err! : "_todoService!.LoadByFilter";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                }

                // The re-render also runs after the error box, so a failed query still refreshes
                // any state changed before it.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Sorts the in-memory list only. A null list stays null.
        /// </summary>
        private async Task Sorting(ORDER_BY orderBy, SORTING_MODE sortingMode)
        {
            // Every branch rebuilds List_todo with ToList, so the list object is replaced. Nothing
            // here awaits except the error box, so the sort is effectively synchronous.
            try
            {
                switch (orderBy)
                {
                    // DisplayName is compared with the default string comparer, which puts null
                    // names first when ascending and last when descending.
                    case ORDER_BY.Todo:
                        List_todo = sortingMode == SORTING_MODE.Ascending
                            ? List_todo?.OrderBy(x => x.DisplayName).ToList()
                            : List_todo?.OrderByDescending(x => x.DisplayName).ToList();
                        break;

                    case ORDER_BY.Category:
                        // Categories rank Urgent 1, Pending 2, Optional 3, Other 4, and any
                        // unknown color 5. Ascending therefore puts unknown colors last and
                        // descending puts them first.
                        List_todo = sortingMode == SORTING_MODE.Ascending
                            ? List_todo?.OrderBy(x => x.CategoryColor switch
                            {
                                "#fce8e8" => 1,
                                "#faf6d4" => 2,
                                "#e1f5e1" => 3,
                                "#dededc" => 4,
                                _ => 5
                            }).ToList()
                            : List_todo?.OrderByDescending(x => x.CategoryColor switch
                            {
                                "#fce8e8" => 1,
                                "#faf6d4" => 2,
                                "#e1f5e1" => 3,
                                "#dededc" => 4,
                                _ => 5
                            }).ToList();
                        break;

                    // UnixTS is compared as a string, so this is lexical order. It matches numeric
                    // order only while all values have the same length.
                    case ORDER_BY.Creation:
                        // For example, "999999999" and "1700000000" sort descending as "999999999"
                        // first, because "9" is greater than "1" as a character.
                        List_todo = sortingMode == SORTING_MODE.Ascending
                            ? List_todo?.OrderBy(x => x.UnixTS).ToList()
                            : List_todo?.OrderByDescending(x => x.UnixTS).ToList();
                        break;

                    // IsNotifyActivated is a bool, so ascending lists entries without an active
                    // reminder first. Order within each group is the previous order, because LINQ
                    // ordering is stable.
                    case ORDER_BY.Notification:
                        List_todo = sortingMode == SORTING_MODE.Ascending
                            ? List_todo?.OrderBy(x => x.IsNotifyActivated).ToList()
                            : List_todo?.OrderByDescending(x => x.IsNotifyActivated).ToList();
                        break;
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Adds a blank entry in edit mode with category Other. Nothing happens before the first
        /// load, while List_todo is null.
        /// </summary>
        private void AddNewTodo()
        {
            if (List_todo != null)
            {
                // The new entry has no ID set and starts in edit mode with the Other color.
                // OnCancelbyItem later removes it if it is still unsaved with ID 0.
                List_todo.Add(new TodoModel
                {
                    UnixTS = _appState!.GenerateUniqueId(),
                    Int__IsEdit = true,
                    LastUpdateUnixTS = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    CategoryColor = "#dededc"
                });

                // New entries are shown first by re-sorting on UnixTS descending. This ignores the
                // chosen sort settings.
                List_todo = List_todo.OrderByDescending(x => x.UnixTS).ToList();
                // Setting the lock disables add-task, edit and share on every row until the new
                // entry's form calls back.
                LockByAddNewTodo = true;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Clears the new-entry lock first, so the row buttons re-enable even if the cancel step
        /// fails.
        /// </summary>
        async Task OnCancelNewTodo(TodoModel todoitem) { LockByAddNewTodo = false; await OnCancelbyItem(todoitem); }

        /// <summary>
        /// After a save the list is reloaded through OnReloadByUnixTS, so the saved entry is
        /// expanded again with its tasks if it has any.
        /// </summary>
        async Task OnSaveNewTodo(TodoModel todoitem) { LockByAddNewTodo = false; await OnReloadByUnixTS(todoitem.UnixTS!); }

        /// <summary>
        /// Load is the single reload path used after ticks, task saves and deletes, migrations and
        /// sharing. It always applies the current filter and sort.
        /// </summary>
        private async Task Load()
        {
            try
            {
                await ModifyDataList(SearchForCategoryColor);
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Rebuilds reminders, reloads the list, and re-expands the given entry with its tasks if
        /// it still exists and has tasks.
        /// </summary>
        private async Task OnReloadByUnixTS(string unixts)
        {
            // Device reminders are rebuilt before the list reloads, so a changed reminder time in
            // the saved entry takes effect.
            await _appInitializer!.InitializeLocalNotification();
            await Load();
            // Load replaces List_todo, so the entry is looked up again by UnixTS. An entry
            // filtered out by the current filter, or one without tasks, is not expanded.
            if (List_todo != null && List_todo.Any(x => x.UnixTS == unixts) && !List_todo.FirstOrDefault(x => x.UnixTS == unixts)!.Int__IsEmpty)
            {
                List_todo.FirstOrDefault(x => x.UnixTS == unixts)!.Int__isExpanded = true;
                await LoadTasks(List_todo.FirstOrDefault(x => x.UnixTS == unixts)!);
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Used as the delete callback of the entry form. The deleted entry itself is not needed,
        /// because Load re-queries everything.
        /// </summary>
        private async Task OnReload(TodoModel _item)
        {
            LockByAddNewTodo = false;
            await Load();
        }

        /// <summary>
        /// Closes the edit form for the item. An unsaved item (ID 0) is removed from the list
        /// entirely.
        /// </summary>
        private async Task OnCancelbyItem(TodoModel _item)
        {
            // The short pause lets the form's cancel callback finish before the row changes under
            // it.
            await Task.Delay(10);
            // The row is found by UnixTS, because the form may hand back its clone instead of the
            // listed object. A UnixTS no longer in the list does nothing.
            if (List_todo != null && List_todo.Any(x => x.UnixTS == _item.UnixTS))
            {
                List_todo.FirstOrDefault(x => x.UnixTS == _item.UnixTS)!.Int__IsEdit = false;

                // An entry with ID 0 was never saved, so cancelling drops its row. A saved entry
                // only leaves edit mode.
                if (_item.ID == 0)
                {
                    List_todo.RemoveAll(x => x.UnixTS == _item.UnixTS);
                }
            }
        }

        /// <summary>
        /// Saves the tick of an entry without tasks. The list is reloaded when the entry becomes
        /// checked or all of its loaded tasks are checked.
        /// </summary>
        private async Task SaveIsChecked(TodoModel item)
        {
            try
            {
                // The entry is saved with its tick already flipped by the label click.
                ScalarModel? result = await _todoService!.SaveIsChecked(item);

                if (result != null && string.IsNullOrEmpty(result.out_err))
                {
                    await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                    // This overload is reached only for entries without tasks, so LoadTasks
                    // usually keeps List_tasks as it is. The check below may then look at another
                    // entry's tasks. For example, 2 tasks of another entry and none of this one
                    // still lead to a full Load.
                    await LoadTasks(item);

                    // The full reload runs when List_tasks is not empty and holds no unchecked
                    // task of this entry. Otherwise it only runs if the entry is now checked.
                    if (List_tasks != null && List_tasks.Any() && !List_tasks.Any(x => x.Todo_UnixTS == item.UnixTS && !x.IsChecked))
                    {
                        await Load();
                    }
                    else
                    {
                        if (item.IsChecked)
                        {
                            await Load();
                        }
                    }
                }
                else
                {
                    // The fallback names the service call when no error text came back, for
                    // example when the result itself was null.
                    string err = result != null && result.out_err != null ? result.out_err! : "_todoService!.SaveIsChecked";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + _appState!.T("Info") + ": " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        /// <summary>
        /// Replaces List_tasks with the tasks of this entry. An entry whose Tasks text is empty
        /// leaves the previous list untouched.
        /// </summary>
        private async Task LoadTasks(TodoModel itemTodo)
        {
            try
            {
                // Int__IsEmpty is not read here; only an empty Tasks text skips the reload. An
                // entry with Tasks text always gets a fresh list.
                if (!string.IsNullOrEmpty(itemTodo.Tasks))
                {
                    // The old list is dropped before the await, so tasks of a previously opened
                    // entry vanish from other panels as soon as this load starts.
                    List_tasks = new List<TasksModel>();

                    // The pending add-task placeholder is recreated here, because the old list,
                    // which held it, has just been discarded.
                    if (itemTodo.Int__AddNewTask)
                    {
                        itemTodo.Int__AddNewTask = false;

                        List_tasks.Add(new TasksModel
                        {
                            Int__isExpanded = true,
                            Todo_UnixTS = itemTodo.UnixTS,
                            AuthUsers_UnixTS = _appState!.UnixTS,
                            LastUpdateUnixTS = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                        });
                    }

                    // The service is asked by the entry's UnixTS. Its rows are appended after the
                    // placeholder, if one was recreated.
                    ReadModel<TasksModel>? result = await _tasksService!.LoadByTodo_UnixTS(itemTodo.UnixTS);

                    if (result != null && result.out_list != null)
                    {
                        foreach (var item in result.out_list)
                        {
                            // Null rows from the service are skipped, so List_tasks never holds
                            // null.
                            if (item != null)
                            {
                                List_tasks.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // On failure List_tasks keeps only the recreated placeholder, or stays
                        // empty, and the error box shows the service text or the call name.
                        string err = result != null && result.out_err != null ? result.out_err! : "_tasksService!.LoadByTodo_UnixTS";
                        await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                    }
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        private async Task SaveDataSub(TodoModel item, TasksModel itemClone)
        {
            try
            {
                // Cleared before the save, so the LoadTasks that follows does not recreate the
                // add-task placeholder.
                item.Int__AddNewTask = false;

                // A task without an id gets a new unique one before saving. Existing ids are kept.
                itemClone.UnixTS = string.IsNullOrEmpty(itemClone.UnixTS) ? _appState!.GenerateUniqueId() : itemClone.UnixTS;

                ScalarModel? result = await _tasksService!.Save(itemClone);

                if (result != null && string.IsNullOrEmpty(result.out_err))
                {
                    // The first task changes an empty entry's layout (toggle visibility, tick
                    // behaviour), so the whole list is reloaded instead of only its tasks.
                    if (item.Int__IsEmpty)
                    {
                        // The return skips the success toast here. ModifyDataList shows its own
                        // "loaded" toast when rows come back.
                        await Load();
                        return;
                    }
                    else
                    {
                        await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                        // A task added to an entry that already had tasks only refreshes the task
                        // list. The entry rows and their expanded flags stay as they are.
                        await LoadTasks(item);
                    }
                }
                else
                {
                    string err = result != null && result.out_err != null ? result.out_err! : "_tasksService!.Save";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Same reload rule as the entry overload: after a task tick, the list is reloaded when
        /// every task is done or the entry itself is checked.
        /// </summary>
        private async Task SaveIsChecked(TodoModel item, TasksModel itemClone, bool isChecked)
        {
            try
            {
                // The new value travels as a parameter. itemClone may still hold the old tick when
                // the checkbox triggered the save.
                ScalarModel? result = await _tasksService!.SaveIsChecked(itemClone, isChecked);

                if (result != null && string.IsNullOrEmpty(result.out_err))
                {
                    await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                    // Reloading the tasks first makes the check below read the stored ticks. For
                    // example, with three tasks where the last one was just ticked, none is
                    // unchecked and the whole list reloads.
                    await LoadTasks(item);

                    if (List_tasks != null && List_tasks.Any() && !List_tasks.Any(x => x.Todo_UnixTS == item.UnixTS && !x.IsChecked))
                    {
                        await Load();
                    }
                    else
                    {
                        if (item.IsChecked)
                        {
                            await Load();
                        }
                    }
                }
                else
                {
                    string err = result != null && result.out_err != null ? result.out_err! : "_tasksService!.SaveIsChecked";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + _appState!.T("Info") + ": " + ErrorHelper.GetErrorContext(ex.Message));
            }
        }

        private async Task DeleteDataSub(TodoModel item, TasksModel itemClone)
        {
            try
            {
                // Only the task is passed. The entry itself is not saved here.
                ScalarModel? result = await _tasksService!.Delete(itemClone);

                if (result != null && string.IsNullOrEmpty(result.out_err))
                {
                    await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully deleted."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                    // A full Load follows every successful delete, which also collapses every
                    // panel, because the rows are replaced.
                    await Load();
                }
                else
                {
                    string err = result != null && result.out_err != null ? result.out_err! : "_tasksService!.Delete";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        private async Task LoadImgJpeg(TasksModel item)
        {
            try
            {
                // The full image is fetched only on demand and returned as a base64 string in
                // out_value_str.
                ScalarModel? result = await _tasksService!.LoadImgJpeg(item);

                // An empty image counts as failure too. imgJpeg stays unchanged and the preview
                // does not open.
                if (result != null && string.IsNullOrEmpty(result.out_err) && !string.IsNullOrEmpty(result.out_value_str))
                {
                    item.imgJpeg = result.out_value_str;
                }
                else
                {
                    string err = result != null && result.out_err != null ? result.out_err! : "_tasksService!.LoadImgJpeg";
                    await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + err);
                    return;
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// The short delay lets the modal finish closing before its image source is cleared.
        /// </summary>
        private async Task CloseImgJpegPreview(TasksModel item)
        {
            try
            {
                await Task.Delay(10);
                // Setting an empty string, not null, is enough for the modal condition, which
                // checks IsNullOrEmpty on the open path.
                item.imgJpeg = string.Empty;
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Moves one entry, or every entry pending in the same direction, with its tasks between
        /// device and cloud. migtosqlite true means cloud to device.
        /// </summary>
        private async Task Migration(TodoModel item, List<TodoModel> list_todo, bool migtosqlite)
        {
            try
            {
                // Each element pairs a cloned entry with the tasks loaded for it. All saves below
                // work on these clones, never on the listed rows.
                List<TodoTasksMigModel> list_todoMig = new List<TodoTasksMigModel>();

                bool migrateAll = false;
                // False only when the user cancels the question. The migration is then skipped
                // without any save, toast or reload.
                bool isYesNo = true;

                // Only asks "this or all" when another entry is pending in the same direction.
                // Cancel aborts the migration without any save.
                if (list_todo.Any(x => x.UnixTS != item.UnixTS && x.Int__MigrationToSqLite == migtosqlite && x.Int__MigrationToMSSQL == !migtosqlite))
                {
                    // Yes maps to "All pending" and No to "Only this one". When no other entry is
                    // pending, no question is asked and only this entry migrates.
                    switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Migration"), _appState!.T("Do you want to migrate only this record or all of them?"), DialogPurpose.Question, _appState!.T("All pending"), _appState!.T("Only this one"), true))
                    {
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Yes:
                            migrateAll = true;
                            break;
                        case MessageBoxResult.Cancel:
                            isYesNo = false;
                            break;
                    }
                }

                if (isYesNo)
                {
                    List<TasksModel>? list_todotasks;

                    if (migrateAll)
                    {
                        // Entries are cloned before migration, so the flags read later come from
                        // the state at the moment of selection.
                        foreach (var itemtodo in list_todo.Where(x => x.Int__MigrationToSqLite == migtosqlite && x.Int__MigrationToMSSQL == !migtosqlite))
                        {
                            list_todotasks = new List<TasksModel>();

                            // Tasks are fetched from the service for each entry, not taken from
                            // List_tasks, so tasks of collapsed entries migrate too.
                            ReadModel<TasksModel>? result = await _tasksService!.LoadByTodo_UnixTS(itemtodo.UnixTS);

                            // When the task query fails, the entry still migrates with an empty
                            // task list and no error is shown.
                            if (result != null && result.out_list != null)
                            {
                                list_todotasks = result.out_list;
                            }

                            list_todoMig.Add(new TodoTasksMigModel
                            {
                                itemtodo_mig = (TodoModel)itemtodo.Clone(),
                                listtasks_mig = list_todotasks ?? new List<TasksModel>()
                            });
                        }
                    }
                    else
                    {
                        list_todotasks = new List<TasksModel>();

                        ReadModel<TasksModel>? result = await _tasksService!.LoadByTodo_UnixTS(item.UnixTS);

                        if (result != null && result.out_list != null)
                        {
                            list_todotasks = result.out_list;
                        }

                        list_todoMig.Add(new TodoTasksMigModel
                        {
                            itemtodo_mig = (TodoModel)item.Clone(),
                            listtasks_mig = list_todotasks ?? new List<TasksModel>()
                        });
                    }

                    foreach (var itemtodotasks in list_todoMig)
                    {
                        // If the entry itself is not flagged, the empty result counts as success
                        // and only its tasks are migrated.
                        ScalarModel? result = new ScalarModel();

                        if (itemtodotasks.itemtodo_mig.Int__MigrationToMSSQL || itemtodotasks.itemtodo_mig.Int__MigrationToSqLite)
                        {
                            // The storage direction follows migtosqlite: CloudToClient for a
                            // download and ClientToCloud for an upload.
                            result = await _todoService!.Save(itemtodotasks.itemtodo_mig, "", migtosqlite ? STORAGE_LOCATION.CloudToClient : STORAGE_LOCATION.ClientToCloud);
                        }

                        if (result != null && string.IsNullOrEmpty(result.out_err))
                        {
                            // A reminder needs both the active flag and a time above 0. For
                            // example, an entry with IsNotifyActivated true and RecordDateTimeUnix
                            // 0 has no reminder and goes to the removal branch.
                            bool hasLocalNotification = (itemtodotasks.itemtodo_mig.IsNotifyActivated && itemtodotasks.itemtodo_mig.RecordDateTimeUnix > 0);

                            Int64 timeNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                            
                            // A reminder is scheduled only when it is active and still in the
                            // future. Any other case removes a pending reminder keyed by the entry
                            // UnixTS.
                            if (hasLocalNotification && itemtodotasks.itemtodo_mig.RecordDateTimeUnix > timeNow)
                            {
                                var permissionGranted = await _localNotification!.RequestNotificationPermissionAsync();

                                if (permissionGranted.out_value_bool)
                                {
                                    // The clock is read again after the permission prompt, so a
                                    // reminder that came due while the prompt was open is not
                                    // scheduled.
                                    if (itemtodotasks.itemtodo_mig.RecordDateTimeUnix > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                                    {
                                        // The reminder is keyed by the entry's UnixTS, the same
                                        // key that RemovePendingNotification uses, and
                                        // RecordDateTimeUI must hold a value here.
                                        await _localNotification.ScheduleNotification(itemtodotasks.itemtodo_mig.UnixTS, itemtodotasks.itemtodo_mig.DisplayName!, itemtodotasks.itemtodo_mig.Tasks!, itemtodotasks.itemtodo_mig.RecordDateTimeUI!.Value);
                                    }
                                }
                                else
                                {
                                    // A denied permission is only logged. The entry and its tasks
                                    // still migrate.
                                    await _appState!.Log("Notification not scheduled: Permission denied.");
                                }
                            }
                            else
                            {
                                await _localNotification!.RemovePendingNotification(itemtodotasks.itemtodo_mig.UnixTS);
                            }

                            // Only tasks flagged for migration are saved. Unflagged tasks are
                            // skipped.
                            foreach (var itemtask in itemtodotasks.listtasks_mig)
                            {
                                // An entry may be migrated while some of its tasks already live on
                                // the target side, and those tasks are skipped.
                                if (itemtask.Int__MigrationToMSSQL || itemtask.Int__MigrationToSqLite)
                                {
                                    var resultTasks = await _tasksService!.Save(itemtask, migtosqlite ? STORAGE_LOCATION.CloudToClient : STORAGE_LOCATION.ClientToCloud);

                                    if (resultTasks == null || !string.IsNullOrEmpty(resultTasks.out_err))
                                    {
                                        string err = resultTasks != null && !string.IsNullOrEmpty(resultTasks.out_err) ? resultTasks.out_err! : string.Empty;

                                        // Yes or Cancel continues with the next task. No stops the
                                        // whole run, skipping the success toast and the reload.
                                        switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Error"), _appState!.T(_appState!.T("An unexpected error occurred." + (string.IsNullOrEmpty(err) ? "" : " " + _appState!.T("Descrition") + ": " + err))) + " " + _appState!.T("Would you like to continue migrating the data?"), DialogPurpose.Question, _appState!.T("Yes"), _appState!.T("No"), true))
                                        {
                                            case MessageBoxResult.Cancel:
                                                break;
                                            case MessageBoxResult.Ok:
                                                break;
                                            case MessageBoxResult.Yes:
                                                break;
                                            case MessageBoxResult.No:
                                                return;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string err = result != null && !string.IsNullOrEmpty(result.out_err) ? result.out_err! : "_todoService!.Save";

                            switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Error"), _appState!.T(_appState!.T("An unexpected error occurred." + (string.IsNullOrEmpty(err) ? "" : " " + _appState!.T("Descrition") + ": " + err))) + " " + _appState!.T("Would you like to continue migrating the data?"), DialogPurpose.Question, _appState!.T("Yes"), _appState!.T("No"), true))
                            {
                                case MessageBoxResult.Cancel:
                                    break;
                                case MessageBoxResult.Ok:
                                    break;
                                case MessageBoxResult.Yes:
                                    break;
                                case MessageBoxResult.No:
                                    return;
                            }
                        }
                    }
                    // Reached after every entry, including ones whose errors the user chose to
                    // skip with Yes, so the toast can appear after a partial migration.
                    await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                    await Load();
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// Migrates one task, or all tasks of the entry pending in the same direction. The parent
        /// entry is saved first if the target store lacks it.
        /// </summary>
        private async Task MigrationSub(TodoModel itemTodo, TasksModel itemTask, List<TasksModel> list_tasks, bool migtosqlite)
        {
            try
            {
                // Always one element: the cloned parent entry with either the clicked task or
                // every pending task of the entry.
                List<TodoTasksMigModel> list_tasksMig = new List<TodoTasksMigModel>();

                bool migrateAll = false;
                bool isYesNo = true;

                // Only the shown tasks of this entry are considered for the "all pending" choice.
                if (list_tasks.Any(x => x.UnixTS != itemTask.UnixTS && x.Int__MigrationToSqLite == migtosqlite && x.Int__MigrationToMSSQL == !migtosqlite))
                {
                    switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Migration"), _appState!.T("Do you want to migrate only this record or all of them?"), DialogPurpose.Question, _appState!.T("All pending"), _appState!.T("Only this one"), true))
                    {
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Yes:
                            migrateAll = true;
                            break;
                        case MessageBoxResult.Cancel:
                            isYesNo = false;
                            break;
                    }
                }

                if (isYesNo)
                {
                    if (migrateAll)
                    {
                        var itemTaskList = new List<TasksModel>();
                        // Clones of every pending task in this direction, including the clicked
                        // one when it carries its flag. The saves work on these clones.
                        itemTaskList.AddRange(list_tasks.Where(x => x.Int__MigrationToSqLite == migtosqlite && x.Int__MigrationToMSSQL == !migtosqlite).Select(x => (TasksModel)x.Clone()));

                        list_tasksMig.Add(new TodoTasksMigModel
                        {
                            itemtodo_mig = (TodoModel)itemTodo.Clone(),
                            listtasks_mig = itemTaskList ?? new List<TasksModel>()
                        });
                    }
                    else
                    {
                        var itemTaskList = new List<TasksModel>();
                        itemTaskList.Add((TasksModel)itemTask.Clone());

                        list_tasksMig.Add(new TodoTasksMigModel
                        {
                            itemtodo_mig = (TodoModel)itemTodo.Clone(),
                            listtasks_mig = itemTaskList ?? new List<TasksModel>()
                        });
                    }

                    foreach (var itemtodotasks in list_tasksMig)
                    {
                        // Asks whether the parent entry already exists in the target store for
                        // this direction. Its result doubles as the success check when no save
                        // follows.
                        ScalarModel? result = await _todoService!.ExistsTodo(itemtodotasks.itemtodo_mig, migtosqlite ? STORAGE_LOCATION.CloudToClient : STORAGE_LOCATION.ClientToCloud);

                        // The parent is saved only when ExistsTodo reports it missing at the
                        // target. Otherwise its result is used as the success check.
                        if (!result.out_value_bool)
                        {
                            // The parent is saved first, so the tasks saved next have an entry to
                            // belong to in the target store.
                            result = await _todoService!.Save(itemtodotasks.itemtodo_mig, "", migtosqlite ? STORAGE_LOCATION.CloudToClient : STORAGE_LOCATION.ClientToCloud);
                        }

                        if (result != null && string.IsNullOrEmpty(result.out_err))
                        {
                            foreach (var itemtask in itemtodotasks.listtasks_mig)
                            {
                                // Each task carries the parent's LastUpdateUnixTS into the save.
                                itemtask.Int__LastUpdateUnixTSmig = itemtodotasks.itemtodo_mig.LastUpdateUnixTS;

                                // The tasks are saved one by one. A failed task asks whether to
                                // continue, just as in Migration.
                                var resultTasks = await _tasksService!.Save(itemtask, migtosqlite ? STORAGE_LOCATION.CloudToClient : STORAGE_LOCATION.ClientToCloud);

                                if (resultTasks == null || !string.IsNullOrEmpty(resultTasks.out_err))
                                {
                                    string err = resultTasks != null && !string.IsNullOrEmpty(resultTasks.out_err) ? resultTasks.out_err! : string.Empty;

                                    // Yes or Cancel continues; No ends the migration without the
                                    // toast or the reload.
                                    switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Error"), _appState!.T(_appState!.T("An unexpected error occurred." + (string.IsNullOrEmpty(err) ? "" : " " + _appState!.T("Descrition") + ": " + err))) + " " + _appState!.T("Would you like to continue migrating the data?"), DialogPurpose.Question, _appState!.T("Yes"), _appState!.T("No"), true))
                                    {
                                        case MessageBoxResult.Cancel:
                                            break;
                                        case MessageBoxResult.Ok:
                                            break;
                                        case MessageBoxResult.Yes:
                                            break;
                                        case MessageBoxResult.No:
                                            return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string err = result != null && !string.IsNullOrEmpty(result.out_err) ? result.out_err! : "_todoService!.Save";

                            switch (await _messageBoxService!.ShowYesNoAsync(_appState!.T("Error"), _appState!.T(_appState!.T("An unexpected error occurred." + (string.IsNullOrEmpty(err) ? "" : " " + _appState!.T("Descrition") + ": " + err))) + " " + _appState!.T("Would you like to continue migrating the data?"), DialogPurpose.Question, _appState!.T("Yes"), _appState!.T("No"), true))
                            {
                                case MessageBoxResult.Cancel:
                                    break;
                                case MessageBoxResult.Ok:
                                    break;
                                case MessageBoxResult.Yes:
                                    break;
                                case MessageBoxResult.No:
                                    return;
                            }
                        }
                    }
                    // As in Migration, the toast and full reload also follow a run where the user
                    // skipped failed saves with Yes.
                    await _toastService!.ShowSuccessAsync(_appState!.T("Data has been successfully saved."), _appState!.T("Success"), 1000, isDismissible: true, position: nortetix.UI.ToastPosition.BottomEnd);
                    await Load();
                }
            }
            catch (Exception ex)
            {
                await _messageBoxService!.ShowOkAsync(_appState!.T("Error"), _appState!.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message));
                return;
            }
        }

        /// <summary>
        /// The member names double as translation keys in the sort label, so renaming a member
        /// changes the label text it looks up.
        /// </summary>
        public enum ORDER_BY
        {
            Todo,
            Category,
            Creation,
            Notification
        }

        /// <summary>
        /// These names are also translation keys, used in the sort-mode label through
        /// SortingMode.ToString().
        /// </summary>
        public enum SORTING_MODE
        {
            Ascending,
            Descending
        }
    }
}
