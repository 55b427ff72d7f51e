using Microsoft.AspNetCore.Components;
using mireRa.Shared;
using mireRa.Shared.Layout;
using mireRa.Shared.Pages;
using mireRa.Shared.Services;
using nortetix.UI;
using nortetix.UI.Models;
using nortetix.UI.Services;
using pE.DbApp.Models;
using pE.Services.AppState;
using pE.Services.Authentication;
using pE.Services.Dam;
using pE.Utility;

namespace mireRa.Tests;

/// <summary>
/// The app's start and its home page, through the program's registration.
/// </summary>
public class AppTests : AppTestContext
{
    private IAppStateBase AppState => Get<IAppStateBase>();

    [Fact]
    public void First_start_asks_for_the_terms_then_the_sign_in_and_opens_the_home_page()
    {
        // Without a session the start goes through the terms and then the sign-in, which is the
        // path this test walks.
        Server.SignedIn = false;
        var cut = Render<Routes>();

        cut.WaitForElement("button.btn-primary").Click(); // Accept
        cut.WaitForAssertion(() => Assert.Contains("type=\"password\"", cut.Markup));
        // Accepting the terms stores "1" under a key ending in the application name.
        Assert.Equal("1", Browser.LocalStorage["termseula" + Appl.ApplicationName]);

        // Choosing the device only skips the cloud sign-in, and the choice is stored as "2".
        cut.FindAll("button").Single(b => b.TextContent.Contains("device only")).Click();
        cut.WaitForAssertion(() => Assert.Contains("Add Todo", cut.Markup));
        Assert.Equal(APP_LOADING_STATUS.CanStart, AppState.AppLoadingStatus);
        Assert.Equal("2", Browser.LocalStorage[Appl.StorageLocation]);
        Assert.Contains("Local only", cut.Markup);
    }

    [Fact]
    public void The_menu_opens_each_screen_and_closes_it_again()
    {
        AppState.UpdateStorageLocation(STORAGE_LOCATION.LOCAL);
        var cut = Render<Home>();

        // The menu is opened again before each entry and the screen is closed after it, so each
        // entry starts from the bare home page. Each modal title must equal the entry's text.
        foreach (var entry in new[] { "About app", "Export/Import", "Account", "Help: To-dos", "Help: Sharing", "Help: Export/Import", "Help: Settings", "Help: 2FA", "Help: Account" })
        {
            Click(cut, "button[title=Menu]");
            Click(cut, ".dropdown-item", entry);
            cut.WaitForAssertion(() => Assert.Equal(entry, cut.Find("#homeModalTitle").TextContent));
            Click(cut, ".nortetix-native-header button");
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#homeModalTitle")));
        }
    }

    [Fact]
    public async Task Manage_in_a_to_dos_sharing_panel_opens_the_partner_form()
    {
        SignIn("u1", STORAGE_LOCATION.CLOUD);
        // The to-do is saved before Render, so Home lists it when it first loads.
        await Get<TodoService>().Save(new TodoModel { DisplayName = "Dentist", CategoryColor = "#dededc" }, "");
        var cut = Render<Home>();
        Click(cut, "button[title='Sharing todo']");
        Click(cut, "button", "Manage");
        cut.WaitForAssertion(() => Assert.Equal("Manage sharing", cut.Find("#homeModalTitle").TextContent));
        cut.WaitForAssertion(() => Assert.Contains("Find a user by alias", cut.Markup));
    }

    [Fact]
    public async Task Import_adds_to_dos_with_their_tasks_and_a_CSV_export_lists_them()
    {
        AppState.UnixTS = "u1";
        AppState.UpdateStorageLocation(STORAGE_LOCATION.LOCAL);
        var cut = Render<Home>();
        Click(cut, "button[title=Menu]");
        Click(cut, ".dropdown-item", "Export/Import");
        cut.WaitForElement("input.btn-check");
        cut.FindAll("input.btn-check")[1].Change(true); // Import
        // There is one line per to-do: the name, a colon, then its tasks split at commas.
        cut.WaitForElement("textarea").Input("Groceries: Milk, Bread\nGarden: Seeds");
        Click(cut, "button", "Import");

        // The modal closes once the import is done, so the reads below see the new rows.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#homeModalTitle")));
        var todos = (await Get<TodoService>().Load()).out_list!;
        Assert.Equal(new[] { "Garden", "Groceries" }, todos.Select(t => t.DisplayName).Order());
        var tasks = (await Get<TasksService>().LoadByTodo_UnixTS(todos.Single(t => t.DisplayName == "Groceries").UnixTS)).out_list!;
        Assert.Equal(new[] { "Bread", "Milk" }, tasks.Select(t => t.DisplayName).Order());

        Click(cut, "button[title=Menu]");
        Click(cut, ".dropdown-item", "Export/Import");
        cut.WaitForElement("select.form-select-lg").Change("Todo");
        Click(cut, "button", "Export");

        cut.WaitForAssertion(() => Assert.Single(Browser.Downloads));
        var csv = Browser.Downloads.Single();
        Assert.StartsWith("Todo_", csv.Key);
        Assert.EndsWith(".csv", csv.Key);
        // CSV fields are split by semicolons. The tasks stay in their typed order inside one
        // field, and imported to-dos get the colour #dededc.
        Assert.Contains("Groceries;Milk, Bread;#dededc;;0", csv.Value);
        Assert.Contains("Garden;Seeds;#dededc;;0", csv.Value);
    }

    [Fact]
    public void The_footer_shows_connectivity_and_storage_location()
    {
        AppState.UpdateStorageLocation(STORAGE_LOCATION.CLOUD);
        var connectivity = Render<pE.Blazor.ConnectivityStatus>();
        var storage = Render<pE.Blazor.StorageLocation>();
        Assert.Contains("Online", connectivity.Markup);
        Assert.Contains("Cloud only", storage.Markup);

        ((AppStateBase)AppState).UpdateIsInternetConnected(false);
        // The default storage location is shown as Cloud and Local.
        AppState.UpdateStorageLocation(default);

        connectivity.WaitForAssertion(() => Assert.Contains("Offline", connectivity.Markup));
        storage.WaitForAssertion(() => Assert.Contains("Cloud and Local", storage.Markup));
    }

    [Fact]
    public void The_footer_logo_opens_About()
    {
        AppState.UpdateStorageLocation(STORAGE_LOCATION.LOCAL);
        var cut = Render<MainLayout>(ps => ps.Add(p => p.Body, (RenderFragment)(b => { b.OpenComponent<Home>(0); b.CloseComponent(); })));
        cut.WaitForElement(".tpc-logo").Click();
        cut.WaitForAssertion(() => Assert.Equal("About app", cut.Find("#homeModalTitle").TextContent));
    }

    [Fact]
    public async Task A_device_only_user_saves_the_profile_after_the_local_data_is_deleted_and_has_the_PIN_section()
    {
        var provider = Get<AppAuthenticationStateProvider>();
        await provider.UseLocalAsync();
        // Clearing IndexedDB between the two calls removes the stored user, so the second call has
        // to set it up again before the profile save.
        Browser.IndexedDb.Clear();
        await provider.UseLocalAsync();

        var saved = await Get<IDamBase>().Save(new() { { "@Case_", "SaveExtend>>AuthUsers" }, { "@UnixTS", AppState.UnixTS }, { "@Alias", "anna" } });
        Assert.Null(saved.out_err);
        var form = Render<AuthenticationForm>();
        // A device-only user gets the PIN section and no 2FA section.
        Assert.Contains(">PIN</legend>", form.Markup);
        Assert.DoesNotContain("2FA / Otp", form.Markup);
    }

    [Fact]
    public async Task Native_back_closes_the_open_screen_first_then_asks_before_leaving_the_app()
    {
        AppState.UpdateStorageLocation(STORAGE_LOCATION.LOCAL);
        var toasts = new List<ToastRequest>();
        Get<IToastService>().ShowToastRequested += request => { toasts.Add(request); return Task.CompletedTask; };
        var cut = Render<MainLayout>(ps => ps.Add(p => p.Body, (RenderFragment)(b => { b.OpenComponent<Home>(0); b.CloseComponent(); })));
        Click(cut, "button[title=Menu]");
        Click(cut, ".dropdown-item", "About app");
        cut.WaitForElement("#homeModalTitle");

        // The first back only closes the open screen and shows no toast. The second back asks
        // before the app is left.
        await cut.InvokeAsync(() => cut.Instance.HandleNativeBack(true));
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#homeModalTitle")));
        Assert.Empty(toasts);

        await cut.InvokeAsync(() => cut.Instance.HandleNativeBack(true));
        Assert.Equal("Press back again to exit the app.", toasts.Single().Message);
    }
}
