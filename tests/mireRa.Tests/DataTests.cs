/*
 * Exercises the to-do and task services end to end through the Dam and the case handler, with the
 * device store kept in the test browser's IndexedDB and the cloud tables held by the test server.
 * Each test signs in with a storage location that decides which stores a call touches: LOCAL the
 * device only, CLOUD the server only, IndexedDb both. The helpers build the JSON filter the
 * services take, save to-dos while asserting no error, and turn a ReadModel into sorted display
 * names after failing on any error. The storage-both tests put rows into one store only through
 * the CloudToClient and ClientToCloud locations, then check how reads, ticks and deletes handle a
 * row that the other store lacks.
 */
using System.Text.Json;
using mireRa.Shared.Services;
using pE.DbApp.Models;
using pE.Models;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Services.SqlClient;

namespace mireRa.Tests;

/// <summary>
/// The data jobs through TodoService / TasksService, the Dam and the case handler, with the
/// device store in the (fake) browser's IndexedDB and the cloud on the (fake) server.
/// </summary>
public class DataTests : AppTestContext
{
    private IAppStateBase AppState => Get<IAppStateBase>();
    private TodoService Todos => Get<TodoService>();
    private TasksService Tasks => Get<TasksService>();

    /// <summary>
    /// The services take the filter as a JSON string; an empty category and empty text mean no
    /// restriction, as the first filter assertion shows.
    /// </summary>
    private static string Filter(string category = "", string text = "") =>
        JsonSerializer.Serialize(new SearchForCategoryColorModel { CategoryColor = category, SearchFor = text });

    private static string[] Names<T>(ReadModel<T> read) where T : class
    {
        // The error text is the assertion message, so a failing read shows its cause.
        Assert.True(string.IsNullOrEmpty(read.out_err), read.out_err);
        // Names are sorted so assertions do not depend on the order a store returns rows in.
        return read.out_list!.Select(x => x switch { TodoModel t => t.DisplayName, TasksModel t => t.DisplayName, _ => null }).Select(n => n!).OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// Saves to the device store by default; sharing is the JSON list of partners, and an empty
    /// string saves a private to-do.
    /// </summary>
    private async Task<TodoModel> SaveTodo(string name, string category = "#dededc", STORAGE_LOCATION location = STORAGE_LOCATION.IndexedDb, string sharing = "")
    {
        var todo = new TodoModel { DisplayName = name, CategoryColor = category };
        Assert.True(string.IsNullOrEmpty((await Todos.Save(todo, sharing, location)).out_err));
        return todo;
    }

    [Fact]
    public async Task Todos_are_filtered_by_category_text_and_archive_ticked_and_deleted_in_the_device_store()
    {
        SignIn("u1", STORAGE_LOCATION.LOCAL);
        var milk = await SaveTodo("Buy milk", "#fce8e8");
        var call = await SaveTodo("Call mum", "#e1f5e1");
        // A task under the first to-do, whose name the text search is meant to find.
        await Tasks.Save(new TasksModel { DisplayName = "oat milk", Todo_UnixTS = milk.UnixTS });

        Assert.Equal(new[] { "Buy milk", "Call mum" }, Names(await Todos.LoadByFilter(Filter(), false)));
        Assert.Equal(new[] { "Buy milk" }, Names(await Todos.LoadByFilter(Filter(category: "#fce8e8"), false)));
        // The text search ignores case and also looks at task names, so "OAT" finds the to-do
        // through its task.
        Assert.Equal(new[] { "Buy milk" }, Names(await Todos.LoadByFilter(Filter(text: "OAT"), false)));
        var filtered = await Todos.LoadByFilter(Filter(text: "mum"), false);
        // Each row carries the match count and the total: "mum" matches 1 of 2 to-dos, and that
        // to-do has no tasks.
        Assert.Equal((1, 2), (filtered.out_list![0].Int__CountFilter, filtered.out_list[0].Int__CountAll));
        Assert.True(filtered.out_list[0].Int__IsEmpty);

        // A ticked to-do moves from the list read with false to the list read with true.
        call.IsChecked = true;
        await Todos.SaveIsChecked(call);
        Assert.Equal(new[] { "Buy milk" }, Names(await Todos.LoadByFilter(Filter(), false)));
        Assert.Equal(new[] { "Call mum" }, Names(await Todos.LoadByFilter(Filter(), true)));

        Assert.True((await Todos.ExistTasks(milk.UnixTS)).out_value_bool);
        // The tasks are deleted before their to-do, after which ExistTasks reports none.
        await Tasks.DeleteByTodo(milk.UnixTS);
        await Todos.Delete(milk.UnixTS);
        Assert.False((await Todos.ExistTasks(milk.UnixTS)).out_value_bool);
        Assert.Empty(Names(await Todos.LoadByFilter(Filter(), false)));
        Assert.Contains("Call mum", Browser.IndexedDb["Todo"]);
        Assert.Empty(Server.CloudTables);
    }

    [Fact]
    public async Task Tasks_are_saved_ticked_with_their_photo_and_deleted()
    {
        SignIn("u1", STORAGE_LOCATION.LOCAL);
        var todo = await SaveTodo("Garden");
        // The full photo and its thumbnail are stored apart: LoadImgJpeg returns the photo, while
        // the list load carries the thumbnail.
        var seeds = new TasksModel { DisplayName = "Seeds", Todo_UnixTS = todo.UnixTS, imgJpeg = "/9j/photo", imgJpegThumbnail = "/9j/thumb" };
        await Tasks.Save(seeds);
        await Tasks.Save(new TasksModel { DisplayName = "Water", Todo_UnixTS = todo.UnixTS });

        Assert.Equal(new[] { "Seeds", "Water" }, Names(await Tasks.LoadByTodo_UnixTS(todo.UnixTS)));
        Assert.Equal("/9j/photo", (await Tasks.LoadImgJpeg(seeds)).out_value_str);

        // Ticking a task keeps its thumbnail in the list load.
        await Tasks.SaveIsChecked(seeds, true);
        var loaded = (await Tasks.LoadByTodo_UnixTS(todo.UnixTS)).out_list!;
        Assert.True(loaded.Single(t => t.UnixTS == seeds.UnixTS).IsChecked);
        Assert.Equal("/9j/thumb", loaded.Single(t => t.UnixTS == seeds.UnixTS).imgJpegThumbnail);

        await Tasks.Delete(seeds);
        Assert.Equal(new[] { "Water" }, Names(await Tasks.LoadByTodo_UnixTS(todo.UnixTS)));
    }

    [Fact]
    public async Task Pending_reminders_are_scheduled_again_at_start()
    {
        SignIn("u1", STORAGE_LOCATION.LOCAL);
        // Three cases: notification on and due in two hours, on but already past, and off. Only
        // the first may be scheduled.
        var ahead = new TodoModel { DisplayName = "Dentist", Tasks = "card", IsNotifyActivated = true, RecordDateTimeUI = DateTime.Now.AddHours(2) };
        var past = new TodoModel { DisplayName = "Old", IsNotifyActivated = true, RecordDateTimeUI = DateTime.Now.AddHours(-2) };
        var off = new TodoModel { DisplayName = "Off", IsNotifyActivated = false, RecordDateTimeUI = DateTime.Now.AddHours(2) };
        foreach (var todo in new[] { ahead, past, off }) { await Todos.Save(todo, ""); }

        // Runs the start-up step that schedules reminders through the browser's notification call.
        await Get<IAppInitializerBase>().InitializeLocalNotification();

        var scheduled = Browser.CallsTo("pE_Web.notifications.schedule").ToList();
        // Arguments 1 and 2 of the call are title and text; argument 3 is the due time in
        // milliseconds, the Unix seconds times 1000.
        Assert.Equal(new object?[] { "Dentist", "card" }, scheduled.Single()[1..3]);
        Assert.Equal(ahead.RecordDateTimeUnix * 1000, scheduled.Single()[3]);
    }

    [Fact]
    public async Task ReadCompare_flags_to_dos_held_on_one_side_only()
    {
        // IndexedDb means device and cloud together, and each save below picks which side or sides
        // it writes.
        SignIn("u1", STORAGE_LOCATION.IndexedDb);
        await SaveTodo("Both");
        await SaveTodo("Device only", location: STORAGE_LOCATION.CloudToClient);
        await SaveTodo("Cloud only", location: STORAGE_LOCATION.ClientToCloud);

        // Load merges both stores into one row per to-do, keyed here by name.
        var list = (await Todos.Load()).out_list!.ToDictionary(t => t.DisplayName!);

        Assert.Equal(3, list.Count);
        // A row held on both sides carries no migration flag, a device-only row is flagged
        // Int__MigrationToMSSQL and a cloud-only row Int__MigrationToSqLite.
        Assert.False(list["Both"].Int__MigrationToMSSQL || list["Both"].Int__MigrationToSqLite);
        Assert.True(list["Device only"].Int__MigrationToMSSQL);
        Assert.True(list["Cloud only"].Int__MigrationToSqLite);

        var filtered = (await Todos.LoadByFilter(Filter(), false)).out_list!;
        // The filtered read counts each of the three rows once, so the list length and both counts
        // are 3.
        Assert.Equal(new[] { 3, 3, 3 }, new[] { filtered.Count, filtered[0].Int__CountFilter, filtered[0].Int__CountAll });
    }

    [Fact]
    public async Task With_storage_both_a_to_do_or_task_kept_in_one_store_is_ticked_there_without_an_error()
    {
        SignIn("u1", STORAGE_LOCATION.IndexedDb);
        var deviceOnly = await SaveTodo("Device only", location: STORAGE_LOCATION.CloudToClient);
        var plants = new TasksModel { DisplayName = "water plants", Todo_UnixTS = deviceOnly.UnixTS };
        await Tasks.Save(plants, STORAGE_LOCATION.CloudToClient);
        var cloudOnly = await SaveTodo("Cloud only", location: STORAGE_LOCATION.ClientToCloud);
        cloudOnly.IsChecked = true;

        // Ticking a task held only on the device and a to-do held only in the cloud both succeed,
        // with no error from the store that lacks the row.
        Assert.Null((await Tasks.SaveIsChecked(plants, true)).out_err);
        Assert.Null((await Todos.SaveIsChecked(cloudOnly)).out_err);
        Assert.True((await Tasks.LoadByTodo_UnixTS(deviceOnly.UnixTS)).out_list!.Single().IsChecked);
        Assert.Equal(new[] { "Cloud only" }, Names(await Todos.LoadByFilter(Filter(), true)));
    }

    [Fact]
    public async Task With_storage_both_a_read_gets_the_answer_of_the_store_holding_the_to_do_and_DeleteCloudData_leaves_the_device()
    {
        SignIn("u1", STORAGE_LOCATION.IndexedDb);
        var deviceOnly = await SaveTodo("Device only", location: STORAGE_LOCATION.CloudToClient);
        await SaveTodo("Both");

        // The sharing-info scalar is answered by the store that holds the to-do, so a device-only
        // to-do gets the device's text and no error.
        var text = await Get<pE.Services.Dam.IDamBase>().Scalar(new() { { "@Case_", "SharingInfoByUnixTS>>Todo" }, { "@UnixTS", deviceOnly.UnixTS } });
        Assert.Equal((null, "Device only: "), (text.out_err, text.out_value_str));

        Assert.Null((await Get<pE.Services.Dam.IDamBase>().ExecQuery(new() { { "@Case_", "DeleteCloudData" }, { "@UnixTS", "u1" } })).out_err);
        Assert.Empty(Server.CloudTables["Todo"]);
        SignIn("u1", STORAGE_LOCATION.LOCAL);
        Assert.Equal(new[] { "Both", "Device only" }, Names(await Todos.Load()));
    }

    [Fact]
    public async Task A_to_do_shared_with_a_partner_is_listed_for_the_partner_as_shared_from()
    {
        SignIn("u1", STORAGE_LOCATION.CLOUD);
        var sharing = JsonSerializer.Serialize(new[] { new SharingInfoJsonModel { IsChecked = "1", AuthUsers_UnixTS = "u2", AuthUsers_ShareFrom_UnixTS = "u1" } });
        await SaveTodo("Shared", sharing: sharing);
        await SaveTodo("Private");

        // A second sign-in switches to another user over the same server data; the partner sees
        // only the shared to-do, flagged as shared from.
        SignIn("u2", STORAGE_LOCATION.CLOUD);
        var list = (await Todos.LoadByFilter(Filter(), false)).out_list!;

        Assert.Equal("Shared", list.Single().DisplayName);
        Assert.True(list.Single().Int__IsSharingFrom);
    }

    [Fact]
    public async Task A_cloud_request_without_a_session_reports_the_error()
    {
        SignIn("u1", STORAGE_LOCATION.CLOUD);
        // Turning off the server's session makes the next cloud call fail with an error starting
        // with no_connection.
        Server.SignedIn = false;

        var result = await Todos.Save(new TodoModel { DisplayName = "Lost" }, "");

        Assert.StartsWith("no_connection", result.out_err);
    }
}
