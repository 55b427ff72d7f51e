/*
 * Drives the to-do screens end to end. Each test seeds data through the registered services,
 * renders the list, then clicks, types and ticks on the markup, and finally checks stored records,
 * recorded browser calls and the fake cloud tables. The constructor swaps in a JS runtime that
 * reports share support, signs a user in, and renders a message box host kept in _box, so tests
 * can answer the dialogs the screen opens. Helpers find a to-do or task panel by the text of its
 * role=button name, and every interaction goes through Act, which waits for the element and then
 * runs the handler on the renderer's dispatcher with a time limit.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using mireRa.Shared.Pages.Forms;
using mireRa.Shared.Services;
using nortetix.UI;
using pE.DbApp.Models;
using pE.Services.AppState;

namespace mireRa.Tests;

/// <summary>
/// The to-do screens (TodoForm, TodoFormItem, TasksForm) through the program's registration: each
/// job is done on the markup as a user does it and checked in what is stored.
/// </summary>
public class TodoScreenTests : AppTestContext
{
    /// <summary>
    /// Resolved through Get on each use rather than kept in a field.
    /// </summary>
    private IAppStateBase AppState => Get<IAppStateBase>();
    private TodoService Todos => Get<TodoService>();
    private TasksService Tasks => Get<TasksService>();
    /// <summary>
    /// Rendered once in the constructor; Answer clicks buttons in its modal footer.
    /// </summary>
    private readonly IRenderedComponent<P11MessageBox> _box;
    /// <summary>
    /// Set only by RenderList, so every helper that touches the screen needs RenderList to have run
    /// first.
    /// </summary>
    private IRenderedComponent<TodoForm> _cut = null!;

    public TodoScreenTests()
    {
        // Added before anything is rendered, so the screens get this wrapper instead of the plain
        // fake browser.
        Services.AddSingleton<IJSRuntime>(new ShareSheetBrowser(Browser));
        SignIn("u1", STORAGE_LOCATION.LOCAL);
        _box = Render<P11MessageBox>();
    }

    private async Task<TodoModel> Seed(string name, string category = "#dededc", STORAGE_LOCATION location = STORAGE_LOCATION.IndexedDb, params string[] tasks)
    {
        var todo = new TodoModel { DisplayName = name, CategoryColor = category };
        await Todos.Save(todo, "", location);
        foreach (var task in tasks) { await Tasks.Save(new TasksModel { DisplayName = task, Todo_UnixTS = todo.UnixTS }, location); }
        return todo;
    }

    private void RenderList()
    {
        _cut = Render<TodoForm>();
        // Waits for the list container so that the row helpers can find panels straight away.
        _cut.WaitForElement("div.mb-5");
    }

    /// <summary>
    /// Reads back through the screen's own service using an empty category filter; the archive flag
    /// picks archived to-dos instead of current ones.
    /// </summary>
    private async Task<List<TodoModel>> Stored(bool archive = false) =>
        (await Todos.LoadByFilter(JsonSerializer.Serialize(new SearchForCategoryColorModel()), archive)).out_list!;

    private async Task<string[]> StoredTasks(TodoModel todo) =>
        (await Tasks.LoadByTodo_UnixTS(todo.UnixTS)).out_list!.Select(t => t.DisplayName!).ToArray();

    /// <summary>The panel of a to-do (first) or of a task (last) by its name.</summary>
    private IElement Row(string name, bool task = false)
    {
        // To-do and task panels have the same shape and both match here; when a task has the same
        // name as a to-do, the first match is the to-do and the last is the task.
        var rows = _cut.FindAll("div.border.rounded").Where(d => d.QuerySelector("[role=button]")?.TextContent.Trim() == name);
        return task ? rows.Last() : rows.First();
    }

    /// <summary>
    /// Only direct child panels of the list are taken, which are the to-dos in the order shown;
    /// task panels nested inside them are left out.
    /// </summary>
    private string[] Names() => _cut.FindAll("div.mb-5 > div.border.rounded").Select(d => d.QuerySelector("[role=button]")!.TextContent.Trim()).ToArray();

    /// <summary>
    /// Acts on the element once it is shown, on the renderer's thread, so that no render of a load
    /// still running comes between finding and acting; returns when the handler is done (fails
    /// after 5 s, e.g. when it waits on an error box).
    /// </summary>
    private async Task Act(Func<IElement> find, Func<IElement, Task> act)
    {
        // Retries until find stops throwing, meaning the element is on screen.
        _cut.WaitForAssertion(() => find());
        // Finds the element again inside the dispatcher call, because a render since the wait may
        // have replaced it.
        await _cut.InvokeAsync(() => act(find())).WaitAsync(TimeSpan.FromSeconds(5));
    }

    private Task Click(Func<IElement> find) => Act(find, e => e.ClickAsync(new MouseEventArgs()));
    private Task Press(string name, string title, bool task = false) => Click(() => Row(name, task).QuerySelector($"button[title='{title}']")!);
    private Task ClickName(string name, bool task = false) => Click(() => Row(name, task).QuerySelector("[role=button]")!);
    private Task Type(string selector, string text) => Act(() => _cut.Find(selector), e => e.InputAsync(new ChangeEventArgs { Value = text }));
    private Task Change(Func<IElement> find, object value) => Act(find, e => e.ChangeAsync(new ChangeEventArgs { Value = value }));
    /// <summary>
    /// Takes the last label with that text, reads its for attribute, and changes the element with
    /// that id; quoting the id in an attribute selector avoids CSS identifier rules.
    /// </summary>
    private Task Tick(string label, bool value = true) =>
        Change(() => _cut.Find($"[id='{_cut.FindAll("label").Last(l => l.TextContent.Trim() == label).GetAttribute("for")}']"), value);
    /// <summary>
    /// Single fails the test if no button, or more than one, has exactly this text.
    /// </summary>
    private Task ClickButton(string text) => Click(() => _cut.FindAll("button").Single(b => b.TextContent == text));

    /// <summary>A click that opens a message box: it doesn't wait for the answer.</summary>
    private Task Ask(Func<IElement> find) => Act(find, e => { e.Click(); return Task.CompletedTask; });

    /// <summary>
    /// Retries until the box has rendered a footer button with this text, then clicks it.
    /// </summary>
    private void Answer(string button) =>
        _box.WaitForAssertion(() => _box.FindAll(".modal-footer button").Single(b => b.TextContent == button).Click());

    private async Task AddTodo(string name, string? tasks = null, string? category = null, DateTime? reminder = null, bool archive = false)
    {
        // Opens the new to-do form through app state, on the renderer thread.
        await _cut.InvokeAsync(AppState.AddNewTodo);
        await Type("input[placeholder=Todo]", name);
        if (tasks != null) { await Type("input[placeholder=Tasks]", tasks); }
        if (category != null) { await Click(() => _cut.Find($"button[aria-label={category}]")); }
        if (reminder != null)
        {
            await Tick("Notification");
            // datetime-local takes minute precision, so seconds are dropped; the check at the call
            // site compares using the "g" format, which also has no seconds.
            await Change(() => _cut.Find("input[type=datetime-local]"), reminder.Value.ToString("yyyy-MM-ddTHH:mm"));
        }
        if (archive) { await Tick("Archive"); }
        await Click(() => _cut.Find("button[title='Save todo']"));
    }

    [Fact]
    public async Task A_new_to_do_is_saved_with_category_tasks_from_the_comma_list_reminder_and_archive()
    {
        RenderList();
        var at = DateTime.Now.AddHours(2);
        // The empty entry between the double comma is dropped and the spaces are trimmed, so three
        // tasks are stored.
        await AddTodo("Groceries", "Milk, Bread,, Eggs", "Urgent", at, archive: true);

        var todo = (await Stored(archive: true)).Single();
        // The Urgent category is stored as its colour, and ticking Archive is stored as IsChecked.
        Assert.Equal(("Groceries", "#fce8e8", true, true), (todo.DisplayName, todo.CategoryColor, todo.IsNotifyActivated, todo.IsChecked));
        Assert.Equal(at.ToString("g"), todo.RecordDateTimeUI!.Value.ToString("g"));
        Assert.Equal(new[] { "Milk", "Bread", "Eggs" }, await StoredTasks(todo));
        // An archived to-do does not show in the current list.
        Assert.Empty(Names()); // archived
    }

    [Fact]
    public async Task Reminders_are_keyed_by_the_to_do_so_new_ones_keep_apart_and_clearing_one_removes_it()
    {
        RenderList();
        await AddTodo("Dentist", reminder: DateTime.Now.AddHours(1));
        await AddTodo("Bank", reminder: DateTime.Now.AddHours(1));
        // Each to-do's key must appear among the first arguments of the schedule calls; Distinct
        // allows one key to be scheduled more than once.
        var keys = (await Stored()).Select(t => t.UnixTS).Order();
        Assert.Equal(keys, Browser.CallsTo("pE_Web.notifications.schedule").Select(c => (string)c[0]!).Distinct().Order());

        await Press("Bank", "Edit todo");
        await Tick("Notification", false);
        await Click(() => _cut.Find("button[title='Save todo']"));
        // Clearing the tick and saving sends a remove call keyed by that to-do.
        Assert.Equal((await Stored()).Single(t => t.DisplayName == "Bank").UnixTS, Browser.CallsTo("pE_Web.notifications.remove").Last()[0]);
    }

    [Fact]
    public async Task An_edit_keeps_what_was_typed_while_the_list_renders_again_and_is_saved()
    {
        await Seed("Dentist");
        await Seed("Bank", tasks: "Card");
        RenderList();
        await Press("Dentist", "Edit todo");
        await Type("input[placeholder=Todo]", "Dentist at 9");
        await Click(() => _cut.Find("button[aria-label=Pending]"));
        // Clicking another to-do re-renders the list, and the open edit form must keep what was
        // typed.
        await ClickName("Bank"); // expands another to-do: the list renders again

        Assert.Contains("Card", _cut.Markup);
        Assert.Equal("Dentist at 9", _cut.Find("input[placeholder=Todo]").GetAttribute("value"));
        await Click(() => _cut.Find("button[title='Save todo']"));
        // The Pending category is stored as its own colour together with the typed name.
        Assert.Contains(await Stored(), t => t.DisplayName == "Dentist at 9" && t.CategoryColor == "#faf6d4");
    }

    [Fact]
    public async Task A_copy_gets_the_typed_name_and_the_tasks_but_no_reminder()
    {
        // Saved with the service's default location, because no location is passed.
        var todo = new TodoModel { DisplayName = "Groceries", CategoryColor = "#dededc", IsNotifyActivated = true, RecordDateTimeUI = DateTime.Now.AddHours(1) };
        await Todos.Save(todo, "");
        await Tasks.Save(new TasksModel { DisplayName = "Milk", Todo_UnixTS = todo.UnixTS });
        RenderList();
        await Press("Groceries", "Edit todo");
        await Ask(() => _cut.Find("button[title='Copy todo']"));
        // The dialog's input gives the copy's new name.
        _box.WaitForElement(".modal input").Input("Groceries monthly");
        Answer("Ok");

        _cut.WaitForAssertion(() => Assert.Contains("Groceries monthly", Names()));
        var copy = (await Stored()).Single(t => t.DisplayName == "Groceries monthly");
        // The original had a reminder, but the copy does not.
        Assert.False(copy.IsNotifyActivated);
        Assert.Equal(new[] { "Milk" }, await StoredTasks(copy));
    }

    [Fact]
    public async Task Deleting_a_to_do_with_tasks_asks_first_and_No_keeps_it()
    {
        var todo = await Seed("Groceries", tasks: "Milk");
        RenderList();
        await Press("Groceries", "Edit todo");
        await Ask(() => _cut.Find("button[title='Delete todo']"));
        Answer("No");
        // Answering No closes the edit form, whose delete button disappears, and keeps the record.
        _cut.WaitForAssertion(() => Assert.Empty(_cut.FindAll("button[title='Delete todo']")));
        Assert.Single(await Stored());

        await Press("Groceries", "Edit todo");
        await Ask(() => _cut.Find("button[title='Delete todo']"));
        // Answering Yes removes the to-do and also its tasks, as the checks below show.
        Answer("Yes");
        _cut.WaitForAssertion(() => Assert.Empty(Names()));
        Assert.Empty(await Stored());
        Assert.Empty(await StoredTasks(todo));
    }

    [Fact]
    public async Task A_click_on_a_to_do_without_tasks_ticks_it_into_the_archive()
    {
        await Seed("Call mum");
        RenderList();
        await ClickName("Call mum");

        Assert.True((await Stored(archive: true)).Single().IsChecked);
        Assert.Empty(Names());
    }

    [Fact]
    public async Task Show_archive_lists_the_ticked_to_dos_only()
    {
        var old = await Seed("Old");
        // The tick is stored through SaveIsChecked, which puts the to-do in the archive.
        old.IsChecked = true;
        await Todos.SaveIsChecked(old);
        await Seed("Current");
        RenderList();
        // Opens the search panel, which holds the Show archive tick.
        await _cut.InvokeAsync(AppState.SearchTodo);
        await Tick("Show archive");

        Assert.Equal(new[] { "Old" }, Names());
    }

    [Fact]
    public async Task A_task_added_to_a_to_do_without_tasks_shows_on_expanding_and_beside_the_next_new_task()
    {
        var todo = await Seed("Bank");
        await Seed("Groceries", tasks: "Milk");
        RenderList();
        await Press("Bank", "Add task");
        await Type("input[placeholder=Task]", "Pay bill");
        await ClickButton("Save");

        Assert.Equal(new[] { "Pay bill" }, await StoredTasks(todo));
        await ClickName("Bank");
        Assert.Contains("Pay bill", _cut.Markup);

        await ClickName("Groceries");
        await Press("Bank", "Add task");
        Assert.Contains("Pay bill", _cut.Markup); // the tasks it has show with the new one's form
        // Only the new task's form is open; the existing tasks show without their forms.
        Assert.Single(_cut.FindAll("input[placeholder=Task]"));
    }

    [Fact]
    public async Task A_task_is_renamed_in_its_form_and_another_deleted_after_a_new_task_was_cancelled()
    {
        // An array fills the params list with several tasks.
        var todo = await Seed("Groceries", tasks: new[] { "Milk", "Bread" });
        RenderList();
        await ClickName("Groceries");
        await Press("Groceries", "Add task");
        await ClickButton("Cancel");
        await ClickName("Groceries"); // collapses
        await ClickName("Groceries"); // expands again: no new task, and the tasks' forms are not locked by it
        await Click(() => Row("Milk", task: true).QuerySelector("button[aria-label=Expand]")!);
        // Opening Milk's form is the only task form open, so no leftover new-task form remains
        // from the cancel.
        Assert.Single(_cut.FindAll("input[placeholder=Task]"));
        Assert.False(_cut.FindAll("button").Single(b => b.TextContent == "Delete").HasAttribute("disabled"));
        await Type("input[placeholder=Task]", "Oat milk");
        await ClickButton("Save");
        // The rename happens in place, and the order of the tasks is kept.
        Assert.Equal(new[] { "Oat milk", "Bread" }, await StoredTasks(todo));

        await Click(() => Row("Bread", task: true).QuerySelector("button[aria-label=Expand]")!);
        await ClickButton("Delete");
        Assert.Equal(new[] { "Oat milk" }, await StoredTasks(todo));
    }

    [Fact]
    public async Task Tasks_are_ticked_by_their_checkbox_and_by_their_name()
    {
        var todo = await Seed("Groceries", tasks: new[] { "Milk", "Bread" });
        RenderList();
        await ClickName("Groceries");
        await Change(() => Row("Milk", task: true).QuerySelector("input[type=checkbox]")!, true);
        // Clicking the task's name ticks it, the same as its checkbox.
        await ClickName("Bread", task: true);

        Assert.All((await Tasks.LoadByTodo_UnixTS(todo.UnixTS)).out_list!, t => Assert.True(t.IsChecked));
    }

    [Fact]
    public async Task A_click_on_the_thumbnail_shows_the_photo()
    {
        var todo = await Seed("Garden");
        // The full imgJpeg, not the thumbnail, is expected in the overlay as a data URL.
        await Tasks.Save(new TasksModel { DisplayName = "Seeds", Todo_UnixTS = todo.UnixTS, imgJpeg = "/9j/photo", imgJpegThumbnail = "/9j/thumb" });
        RenderList();
        await ClickName("Garden");
        await Click(() => _cut.Find("img.img-thumbnail"));

        Assert.Equal("data:image/jpeg;base64,/9j/photo", _cut.Find(".nortetix-overlay-body img").GetAttribute("src"));
    }

    [Fact]
    public async Task The_list_is_filtered_by_category_and_by_text()
    {
        await Seed("Milk", "#fce8e8");
        await Seed("Call", "#e1f5e1", tasks: "oat order");
        await Seed("Bank");
        RenderList();
        await _cut.InvokeAsync(AppState.SearchTodo);
        // Last takes the final matching Urgent input that is rendered.
        await Change(() => _cut.FindAll("input.btn-check[aria-label=Urgent]").Last(), true);
        Assert.Equal(new[] { "Milk" }, Names());

        await Change(() => _cut.FindAll("input.btn-check[aria-label=All]").Last(), true);
        // Upper-case text still finds the task "oat order", so the search matches regardless of
        // case and also looks inside task names.
        await Type("input[placeholder='Search entry']", "OAT");
        // The search runs when Enter is pressed.
        await Act(() => _cut.Find("input[placeholder='Search entry']"), e => e.KeyDownAsync(new KeyboardEventArgs { Key = "Enter" }));
        Assert.Equal(new[] { "Call" }, Names());
    }

    [Fact]
    public async Task The_chosen_sort_orders_the_list_and_stays_after_a_reload()
    {
        foreach (var name in new[] { "Bank", "Apples", "Cinema" }) { await Seed(name); }
        RenderList();
        // Opens the sort panel.
        await _cut.InvokeAsync(AppState.SortTodo);
        await Change(() => _cut.FindAll("input.btn-check[aria-label=Todo]").Last(), true);
        // The ascending option is found by the text of the label right after its input.
        await Change(() => _cut.FindAll("input.btn-check").Last(i => i.NextElementSibling!.TextContent.Contains("ASC")), true);
        Assert.Equal(new[] { "Apples", "Bank", "Cinema" }, Names());

        // A reload keeps the chosen order, so the sort setting outlives the re-query.
        await _cut.InvokeAsync(() => AppState.RefreshTodoUnixTSAsync(""));
        Assert.Equal(new[] { "Apples", "Bank", "Cinema" }, Names());
    }

    [Fact]
    public async Task A_to_do_shared_with_a_partner_is_shown_to_the_partner_read_only()
    {
        SignIn("u1", STORAGE_LOCATION.CLOUD);
        // A sharing link from u1 to u2 with status 1 in the fake cloud table.
        Server.CloudTables["SharingUsers"] = new() { new JsonObject { ["AuthUsers_UnixTS"] = "u1", ["AuthUsers_ShareTo_UnixTS"] = "u2", ["SharingStatus"] = 1 } };
        await Seed("Dentist");
        RenderList();
        await Press("Dentist", "Sharing todo");
        await ClickButton("Save"); // nothing ticked: nothing changes, no error
        Assert.Empty(_box.FindAll(".modal"));
        await Press("Dentist", "Sharing todo");
        await Tick("Share with other user");
        await ClickButton("Save");
        // After saving with the tick, no sharing table is left on the screen.
        Assert.Empty(_cut.FindAll("table"));

        // Signs in as the partner and renders the list again.
        SignIn("u2", STORAGE_LOCATION.CLOUD);
        RenderList();
        Assert.Equal(new[] { "Dentist" }, Names());
        // The partner cannot edit the shared to-do.
        Assert.True(Row("Dentist").QuerySelector("button[title='Edit todo']")!.HasAttribute("disabled"));
        await ClickName("Dentist");
        // A click on the name does not tick the shared to-do for the partner.
        Assert.False((await Stored()).Single().IsChecked);
    }

    [Fact]
    public async Task Sharing_externally_copies_the_to_do_and_hands_it_to_the_share_sheet()
    {
        await Seed("Dentist", tasks: "card");
        RenderList();
        await Press("Dentist", "Sharing todo");
        // Opening the sharing form copies "name: tasks" to the clipboard straight away.
        _cut.WaitForAssertion(() => Assert.Equal("Dentist: card", Browser.CallsTo("pE_Web.clipboard.writeText").Single()[0]));
        await Tick("Copy text to clipboard", false);
        await Tick("Copy text to clipboard");
        // Unticking writes an empty string and ticking again writes the text, giving three calls
        // in order.
        Assert.Equal(new object?[] { "Dentist: card", "", "Dentist: card" }, Browser.CallsTo("pE_Web.clipboard.writeText").Select(a => a[0]));
        await ClickButton("Share Externally");

        // The share sheet gets the to-do's name and its task text as separate arguments.
        Assert.Equal(new object?[] { "Dentist", "card" }, Browser.CallsTo("pE_Web.share.shareText").Single());
    }

    [Fact]
    public async Task Upload_and_download_move_to_dos_and_tasks_between_device_and_cloud()
    {
        // Signs in with the default location, so each seed below sets its own location.
        SignIn("u1", default);
        // The seed locations place "Device note" on the device side and "Cloud note" on the cloud
        // side, as the buttons asserted below show.
        await Seed("Device note", location: STORAGE_LOCATION.CloudToClient, tasks: "d1");
        await Seed("Cloud note", location: STORAGE_LOCATION.ClientToCloud, tasks: "c1");
        var bank = await Seed("Bank");
        await Tasks.Save(new TasksModel { DisplayName = "Device task", Todo_UnixTS = bank.UnixTS }, STORAGE_LOCATION.CloudToClient);
        RenderList();
        Assert.Null(Row("Device note").QuerySelector("button[title='Download from cloud']"));
        Assert.Null(Row("Cloud note").QuerySelector("button[title='Upload to the cloud']"));

        await Press("Device note", "Upload to the cloud");
        await Press("Cloud note", "Download from cloud");
        await ClickName("Bank");
        await Press("Device task", "Upload to the cloud", task: true);

        // Clicks Bank a second time after the task upload, and then no move button is left
        // anywhere in the list.
        await ClickName("Bank");
        Assert.Empty(_cut.FindAll("button[title='Upload to the cloud'], button[title='Download from cloud']"));
        foreach (var name in new[] { "Device note", "d1", "Cloud note", "c1", "Device task" })
        {
            // Every moved record ends up both in the fake cloud tables and in the fake IndexedDb.
            Assert.Contains(name, Server.CloudTables["Todo"].ToJsonString() + Server.CloudTables["Tasks"].ToJsonString());
            Assert.Contains(name, Browser.IndexedDb["Todo"] + Browser.IndexedDb["Tasks"]);
        }
    }

    [Fact]
    public async Task At_open_an_alert_shows_each_reminder_still_ahead()
    {
        // One reminder is on and ahead, one is on but already past, and one is switched off.
        foreach (var (name, on, hours) in new[] { ("Dentist", true, 2), ("Old", true, -2), ("Off", false, 2) })
        {
            await Todos.Save(new TodoModel { DisplayName = name, CategoryColor = "#dededc", IsNotifyActivated = on, RecordDateTimeUI = DateTime.Now.AddHours(hours) }, "");
        }
        RenderList();

        _cut.WaitForAssertion(() => Assert.Contains("Dentist", _cut.Find(".alert").TextContent));
        // Only the active reminder that is still ahead produces an alert.
        Assert.Single(_cut.FindAll(".alert"));
    }

    /// <summary>The browser of a device with a share sheet.</summary>
    private class ShareSheetBrowser(FakeBrowser browser) : IJSRuntime
    {
        /// <summary>
        /// Forwards with a default cancellation token.
        /// </summary>
        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => InvokeAsync<TValue>(identifier, default, args);

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args) =>
            identifier == "pE_Web.share.isSupported" ? ValueTask.FromResult((TValue)(object)true) : browser.InvokeAsync<TValue>(identifier, cancellationToken, args);
    }
}
