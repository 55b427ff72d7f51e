// Stand-in for the mireRa cloud server, which can't be had. It serves the published mireRa.Web,
// answers the app's cloud data requests with the pE case handler on tables kept in files, and
// signs users in: by account and password (an account is created at its first sign-in), with a
// cookie session. Sharing partners are made in the app, through the handler's cases.
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using pE.Services.Store;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var store = new CloudServer.FileTableStore(builder.Configuration["DataDir"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
var handler = new CaseHandler(store);
builder.Services.AddAuthorization();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(o =>
{
    o.Events.OnRedirectToLogin = ctx => { ctx.Response.StatusCode = 401; return Task.CompletedTask; };
});
var app = builder.Build();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();

static string Hash(string password, string salt) =>
    Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 100_000, HashAlgorithmName.SHA256, 32));

static object UserInfo(JsonObject u) => new { UnixTS = u["UnixTS"]!.ToString(), Alias = u["Alias"]!.ToString(), Is2FAActivated = u["Is2FAActivated"]!.GetValue<bool>() };

async Task<(JsonArray users, JsonObject? user)> FindUser(Func<JsonObject, bool> match)
{
    var users = await store.LoadTable("AuthUsers");
    return (users, users.Select(u => u!.AsObject()).FirstOrDefault(match));
}

Task<(JsonArray users, JsonObject? user)> CurrentUser(ClaimsPrincipal principal) =>
    FindUser(u => u["UnixTS"]!.ToString() == principal.FindFirstValue(ClaimTypes.NameIdentifier));

app.MapPost("/api/login", async (LoginRequest request, HttpContext http) =>
{
    if (string.IsNullOrWhiteSpace(request.Account) || string.IsNullOrEmpty(request.Password))
    {
        return Results.Json(new { error = "empty_email_passwordhash" }, statusCode: 401);
    }
    string account = request.Account.Trim().ToLowerInvariant();
    var (users, user) = await FindUser(u => u["Account"]!.ToString() == account);
    if (user == null)
    {
        string salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        user = new JsonObject
        {
            ["UnixTS"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() + RandomNumberGenerator.GetInt32(1000, 10000),
            ["Account"] = account,
            ["Alias"] = account.Split('@')[0],
            ["Salt"] = salt,
            ["PasswordHash"] = Hash(request.Password, salt),
            ["Is2FAActivated"] = false,
        };
        users.Add(user);
        await store.SaveTable("AuthUsers", users);
    }
    else if (user["PasswordHash"]!.ToString() != Hash(request.Password, user["Salt"]!.ToString()))
    {
        return Results.Json(new { error = "no_user" }, statusCode: 401);
    }
    var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user["UnixTS"]!.ToString()) }, CookieAuthenticationDefaults.AuthenticationScheme);
    await http.SignInAsync(new ClaimsPrincipal(identity), new AuthenticationProperties { IsPersistent = true });
    return Results.Ok(UserInfo(user));
});

app.MapGet("/api/user", async (ClaimsPrincipal principal) =>
{
    var (_, user) = await CurrentUser(principal);
    return user == null ? Results.NoContent() : Results.Ok(UserInfo(user));
});

app.MapPost("/api/password", async (PasswordRequest request, ClaimsPrincipal principal) =>
{
    var (users, user) = await CurrentUser(principal);
    if (user == null || user["PasswordHash"]!.ToString() != Hash(request.Password, user["Salt"]!.ToString()) || string.IsNullOrEmpty(request.NewPassword))
    {
        return Results.Json(new { error = "no_user" }, statusCode: 401);
    }
    user["PasswordHash"] = Hash(request.NewPassword, user["Salt"]!.ToString());
    await store.SaveTable("AuthUsers", users);
    return Results.Ok(UserInfo(user));
}).RequireAuthorization();

app.MapPost("/api/2fa", async (TwoFactorRequest request, ClaimsPrincipal principal) =>
{
    var (users, user) = await CurrentUser(principal);
    if (user == null) { return Results.Unauthorized(); }
    user["Is2FAActivated"] = request.Activated;
    await store.SaveTable("AuthUsers", users);
    return Results.Ok(UserInfo(user));
}).RequireAuthorization();

app.MapPost("/api/logout", async (HttpContext http) =>
{
    await http.SignOutAsync();
    return Results.Redirect("/");
}).DisableAntiforgery();

app.MapPost("/api/dam", async (Dictionary<string, string> parameters) => Results.Ok(await handler.Run(parameters))).RequireAuthorization();

app.MapFallbackToFile("index.html");

app.Run();

record LoginRequest(string? Account, string? Password);
record PasswordRequest(string Password, string NewPassword);
record TwoFactorRequest(bool Activated);
