/*
 * Runs the cloud server as its own dotnet process and drives it over real HTTP from several app
 * instances, so partnership, sharing, password, data deletion, logout and PIN flows run end to
 * end. StandIn picks a free loopback port, starts the server with a fresh temp data folder and
 * polls until it answers. xUnit creates one StandIn for the CloudTests class through IClassFixture
 * and disposes it afterwards, which kills the process tree and deletes the folder. CloudUser wraps
 * AppTestContext, registers its own cookie-keeping HttpClient and switches the app to cloud
 * storage, so every service it resolves talks to that server. The data folder lives as long as the
 * fixture, so rows written by one test stay visible to later tests in the class, and each test
 * signs in with its own accounts.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using mireRa.Shared.Services;
using nortetix.UI;
using pE.DbApp.Models;
using pE.Models;
using pE.Pages;
using pE.Services.AppState;
using pE.Services.Authentication;
using pE.Services.Dam;
using pE.Services.ServerShared;
using pE.Utility;

namespace mireRa.Tests;

/// <summary>
/// The cloud stand-in (stubs/CloudServer), started as its own process on a free port with an
/// empty data folder.
/// </summary>
public sealed class StandIn : IDisposable
{
    /// <summary>
    /// Ends with a slash, so relative paths such as "api/user" resolve under it; the same value is
    /// passed to the server's --urls argument.
    /// </summary>
    public readonly Uri Address;
    private readonly Process _process;
    /// <summary>
    /// A GUID in "N" format makes the folder name unique for each instance, so two fixtures never
    /// share server data; Dispose deletes it.
    /// </summary>
    private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "mirera-standin-" + Guid.NewGuid().ToString("N"));

    public StandIn()
    {
        // The test assembly runs from bin/<configuration>/<framework>, so the name of the base
        // directory's parent is the build configuration, and the server dll is looked up under the
        // same configuration.
        string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        // The server must already be built in that configuration below the root given by
        // FakeServer.Root, or the process has nothing to start.
        string dll = Path.Combine(FakeServer.Root, "stubs/CloudServer/bin", configuration, "net10.0/CloudServer.dll");
        // Port 0 lets the operating system pick a free port, which is read from the bound endpoint
        // and released at once so the server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Address = new Uri($"http://127.0.0.1:{port}/");
        // The address and data folder reach the server as command-line configuration; the data
        // folder is quoted because the temp path may contain spaces.
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Address} --DataDir \"{_dataDir}\"") { RedirectStandardOutput = true, UseShellExecute = false })!;
        using var http = new HttpClient { BaseAddress = Address };
        // Polls up to 300 times with 100 ms pauses, about 30 seconds. A refused connection
        // surfaces from Wait as AggregateException and leads to another try, while any HTTP
        // response, even an error status, counts as started.
        for (int i = 0; i < 300; i++)
        {
            try { http.GetAsync("api/user").Wait(); return; } catch (AggregateException) { Thread.Sleep(100); }
        }
        throw new TimeoutException("The stand-in did not start.");
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, and WaitForExit lets the process finish before
        // its data folder is deleted.
        _process.Kill(true);
        _process.WaitForExit();
        if (Directory.Exists(_dataDir)) { Directory.Delete(_dataDir, true); }
    }
}

/// <summary>
/// One browser of the app against the stand-in: the app's own services, with cookies.
/// </summary>
public class CloudUser : AppTestContext
{
    /// <summary>
    /// The app's services get this same client through the registration below, and tests also use
    /// it for raw calls such as logout.
    /// </summary>
    public readonly HttpClient Http;

    public CloudUser(StandIn standIn)
    {
        // Each CloudUser has its own CookieContainer, so two users hold separate sessions against
        // one server. Redirects are not followed, so a test sees a 302 itself, as the logout test
        // checks.
        Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = standIn.Address };
        // Registered before the Get call below resolves any service, so the app's services are
        // built with this client.
        Services.AddSingleton(Http);
        // Cloud-only storage sends data calls to the server instead of the browser store.
        Get<IAppStateBase>().UpdateStorageLocation(STORAGE_LOCATION.CLOUD);
    }

    /// <summary>
    /// Returns null on success and an error code such as no_user otherwise, as the tests assert.
    /// </summary>
    public Task<string?> SignIn(string account, string password) => Get<AppAuthenticationStateProvider>().SignInAsync(account, password);

    public async Task<TodoModel> SaveTodo(string name, string sharing = "")
    {
        var todo = new TodoModel { DisplayName = name, CategoryColor = "#dededc" };
        // Fails the test at once if the save reports an error; the returned model carries whatever
        // the save filled in.
        Assert.Null((await Get<TodoService>().Save(todo, sharing)).out_err);
        return todo;
    }

    /// <summary>
    /// An empty filter model means all categories and no search text, and the false flag lists the
    /// unticked to-dos.
    /// </summary>
    public async Task<List<TodoModel>> List() => (await Get<TodoService>().LoadByFilter(JsonSerializer.Serialize(new SearchForCategoryColorModel()), false)).out_list!;

    /// <summary>
    /// Asks the server directly (cmd_nosqlite with no_local_query) for the signed-in user's sharing
    /// rows, keyed by the user's UnixTS. Only accepted partnerships are kept, so waiting or
    /// rejected requests do not count.
    /// </summary>
    public async Task<List<SharingUsersModel>> Partners() => (await Get<IDamBase>().ReadData<SharingUsersModel>(new()
    {
        { "@Case_", "Select>>SharingUsers" }, { "@AuthUsers_UnixTS", Get<IAppStateBase>().UnixTS }, { "cmd_nosqlite", "no_local_query" }
    })).out_list!.Where(p => p.SharingStatus == (int)SHARING_STATUS.Accepted).ToList();

    /// <summary>The partner form, and the message box it answers in.</summary>
    public (IRenderedComponent<SharingUsers> Form, IRenderedComponent<P11MessageBox> Box) PartnerForm() => (Render<SharingUsers>(), Render<P11MessageBox>());

    /// <summary>
    /// Results arrive asynchronously, so callers wait for them after the search.
    /// </summary>
    public static void Search(IRenderedComponent<SharingUsers> form, string alias)
    {
        form.Find("input").Input(alias);
        AppTestContext.Click(form, "button", "Search");
    }

    /// <summary>The text of the message box shown, answered with the button.</summary>
    public static string Answer(IRenderedComponent<P11MessageBox> box, string button = "Ok")
    {
        // text starts empty and is set inside the lambda, which WaitForAssertion retries until the
        // box has rendered its body.
        string text = string.Empty;
        box.WaitForAssertion(() => text = box.Find(".modal-body").TextContent.Trim());
        // Single throws if no footer button, or more than one, carries the given text.
        box.FindAll(".modal-footer button").Single(b => b.TextContent == button).Click();
        return text;
    }
}

/// <summary>
/// The one StandIn of this class comes in through the primary constructor; each test builds fresh
/// CloudUser contexts against it.
/// </summary>
public class CloudTests(StandIn standIn) : IClassFixture<StandIn>
{
    [Fact]
    public async Task Partners_made_in_the_partner_form_see_a_shared_to_do_read_only_until_one_deletes_the_partnership()
    {
        using var anna = new CloudUser(standIn);
        using var ben = new CloudUser(standIn);
        Assert.Null(await anna.SignIn("anna@example.ch", "pw-anna"));
        Assert.Null(await ben.SignIn("ben@example.ch", "pw-ben"));
        // After sign-in the app state's UnixTS is the user's id, which sharing rows and the
        // Partners list use.
        string annaId = anna.Get<IAppStateBase>().UnixTS, benId = ben.Get<IAppStateBase>().UnixTS;

        var (benForm, benBox) = ben.PartnerForm();
        CloudUser.Search(benForm, "anna");
        // The search result shows the alias with the default avatar before the request button is
        // offered.
        benForm.WaitForAssertion(() => Assert.Equal(("anna", "_content/pE/img/avatar.jpg"), (benForm.Find("strong").TextContent, benForm.Find("img").GetAttribute("src"))));
        AppTestContext.Click(benForm, "button", "Send sharing request");
        benForm.WaitForAssertion(() => Assert.Equal("Waiting", benForm.Find("tbody .badge").TextContent));
        // The other user's form already lists the incoming request with an Accept button.
        var (annaForm, _) = anna.PartnerForm();
        AppTestContext.Click(annaForm, "button", "Accept");
        annaForm.WaitForAssertion(() => Assert.Equal("Partner", annaForm.Find("tbody .badge").TextContent));

        // Each side now has exactly one accepted partner, and it is the other user.
        Assert.Equal(benId, (await anna.Partners()).Single().Int__AuthUsers_UnixTS);
        Assert.Equal(annaId, (await ben.Partners()).Single().Int__AuthUsers_UnixTS);
        // The sharing JSON names the partner as recipient and the owner as source, with IsChecked
        // "1" marking that partner as selected.
        string sharing = JsonSerializer.Serialize(new[] { new SharingInfoJsonModel { IsChecked = "1", AuthUsers_UnixTS = benId, AuthUsers_ShareFrom_UnixTS = annaId } });
        await anna.SaveTodo("Shared plan", sharing);
        // A second to-do saved without sharing must stay private to its owner.
        await anna.SaveTodo("Anna only");

        // The owner sees both to-dos, sorted so the order of the answer does not matter; the
        // partner sees only the shared one, flagged as shared from another user.
        Assert.Equal(new[] { "Anna only", "Shared plan" }, (await anna.List()).Select(t => t.DisplayName).Order());
        var benList = await ben.List();
        Assert.Equal("Shared plan", benList.Single().DisplayName);
        Assert.True(benList.Single().Int__IsSharingFrom);

        // Rendered again so the form reloads and now lists the accepted partnership; the message
        // box rendered earlier still serves the confirmation.
        benForm = ben.Render<SharingUsers>();
        AppTestContext.Click(benForm, "button", "Delete");
        // Delete asks for confirmation in the message box, which is answered with Yes.
        CloudUser.Answer(benBox, "Yes");
        benForm.WaitForAssertion(() => Assert.Empty(benForm.FindAll("tbody tr")));
        // Ending the partnership removes the shared to-do from the partner's list and the
        // partnership from both sides, while the owner keeps both to-dos.
        Assert.Empty(await ben.List());
        Assert.Empty(await anna.Partners());
        Assert.Equal(2, (await anna.List()).Count);
    }

    [Fact]
    public async Task The_partner_form_answers_each_wrong_alias_and_a_repeated_request_and_a_rejected_request_makes_no_partners()
    {
        using var fay = new CloudUser(standIn);
        using var gil = new CloudUser(standIn);
        Assert.Null(await fay.SignIn("fay@example.ch", "pw"));
        Assert.Null(await gil.SignIn("gil@example.ch", "pw"));
        var (form, box) = fay.PartnerForm();

        // Searching with an empty input, an unknown alias or the user's own alias typed in upper
        // case is answered in the message box, so alias matching ignores case.
        AppTestContext.Click(form, "button", "Search");
        Assert.Equal("Please enter an alias.", CloudUser.Answer(box));
        CloudUser.Search(form, "nobody");
        Assert.Equal("No user has this alias.", CloudUser.Answer(box));
        CloudUser.Search(form, "FAY");
        Assert.Equal("This is your own alias.", CloudUser.Answer(box));
        CloudUser.Search(form, "gil");
        AppTestContext.Click(form, "button", "Send sharing request");
        // After sending, the form's table holds the one outgoing request.
        form.WaitForAssertion(() => Assert.Single(form.FindAll("tbody tr")));
        CloudUser.Search(form, "gil");
        AppTestContext.Click(form, "button", "Send sharing request");
        // A second request to the same user is refused.
        Assert.Equal("A sharing request or partnership with this user already exists.", CloudUser.Answer(box));

        var (gilForm, _) = gil.PartnerForm();
        // The recipient rejects; the row shows Rejected and neither side has a partner, because
        // Partners keeps only accepted rows.
        AppTestContext.Click(gilForm, "button", "Reject");
        gilForm.WaitForAssertion(() => Assert.Equal("Rejected", gilForm.Find("tbody .badge").TextContent));
        Assert.Empty(await fay.Partners());
        Assert.Empty(await gil.Partners());
    }

    [Fact]
    public async Task A_wrong_password_is_refused_and_a_changed_one_signs_in()
    {
        using var carla = new CloudUser(standIn);
        Assert.Null(await carla.SignIn("carla@example.ch", "first"));
        // Changing the password takes the current one and reports success as a null out_err.
        Assert.Null((await carla.Get<IAuthenticationBase>().ChangePasswordAsync("first", "second")).out_err);

        // A fresh context has no session cookie, so these sign-ins check the stored password: the
        // old one gets no_user and the new one succeeds.
        using var again = new CloudUser(standIn);
        Assert.Equal(nameof(MSG_CODES.no_user), await again.SignIn("carla@example.ch", "first"));
        Assert.Null(await again.SignIn("carla@example.ch", "second"));
    }

    [Fact]
    public async Task DeleteCloudData_empties_the_accounts_rows_and_logout_ends_the_session()
    {
        using var dora = new CloudUser(standIn);
        Assert.Null(await dora.SignIn("dora@example.ch", "pw"));
        await dora.SaveTodo("Old");
        // DeleteCloudData runs through the Dam with the user's id, and the cloud list is empty
        // afterwards.
        var result = await dora.Get<IDamBase>().ExecQuery(new() { { "@Case_", "DeleteCloudData" }, { "@UnixTS", dora.Get<IAppStateBase>().UnixTS } });
        Assert.Null(result.out_err);
        Assert.Empty(await dora.List());

        // Logout is posted straight to the server with the shared client, and the redirect it
        // answers with stays visible because the handler does not follow it.
        var logout = await dora.Http.PostAsync("api/logout", new FormUrlEncodedContent(new Dictionary<string, string> { { "logout", "true" } }));
        Assert.Equal(HttpStatusCode.Redirect, logout.StatusCode);
        // After logout the session no longer counts: the user lookup gives no_user and a save
        // fails with an error starting with no_connection.
        Assert.Equal(nameof(MSG_CODES.no_user), (await dora.Get<IAuthenticationBase>().GetUserAsync()).out_err);
        Assert.StartsWith("no_connection", (await dora.Get<TodoService>().Save(new TodoModel { DisplayName = "After" }, "")).out_err);
    }

    [Fact]
    public async Task A_PIN_set_in_ChangePin_is_stored_encrypted_and_read_back()
    {
        using var emil = new CloudUser(standIn);
        emil.Get<IAppStateBase>().UpdateStorageLocation(default); // device and cloud: the PIN guards the device's data
        Assert.Null(await emil.SignIn("emil@example.ch", "pw-emil"));
        // Shown open with its open button hidden, so the inputs are there at once.
        var cut = emil.Render<AuthenticationChangePin>(ps => ps.Add(p => p.Visible, true).Add(p => p.IsOpenButtonHidden, true));
        var inputs = cut.FindAll("input");
        // The inputs in render order are account, password and PIN.
        inputs[0].Input("emil@example.ch");
        inputs[1].Input("pw-emil");
        inputs[2].Input("4711");
        cut.FindAll("button").First(b => b.TextContent.Contains("Save")).Click();

        string stored = "";
        // Saving is asynchronous, so the test waits until the value appears in local storage under
        // "pin" plus the application name. Neither the PIN nor the account may appear in it as
        // plain text.
        cut.WaitForAssertion(() => Assert.True(emil.Browser.LocalStorage.TryGetValue("pin" + Appl.ApplicationName, out stored!)));
        Assert.DoesNotContain("4711", stored);
        Assert.DoesNotContain("emil@example.ch", stored);

        // To read the value back, the test rebuilds the client pepper from the app's security
        // server: the application pepper, a hash of password and account, and a hash of the
        // account.
        using var aes = SecurityServerFactory.Create();
        var peppers = new PepperClientInfo { ApplicationNamePepper = await aes.DecryptPepperAsync("") };
        peppers.PasHash = await aes.HashCredentialsAsync("pw-emil", "emil@example.ch", peppers.ApplicationNamePepper);
        peppers.AccountHash = await aes.HashUsernameAsync("emil@example.ch", peppers.ApplicationNamePepper);
        // With these peppers GetPinCookieValue decrypts the stored value, and it must give back
        // the PIN and account that were saved.
        var (_, pin, account) = await CookiePins.GetPinCookieValue(stored, peppers);
        Assert.Equal(("4711", "emil@example.ch"), (pin, account));
    }
}
