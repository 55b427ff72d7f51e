/*
 * Performs each sign-in operation as one HTTP call with the injected HttpClient and turns the
 * answer, through Send, into an AuthenticationResultModel that carries either the user or an
 * out_err code, so callers get neither exceptions nor status codes. Set2FAAsync also copies the
 * returned 2FA flag into the app state; Logout starts its request without waiting for it.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using pE.Services.AppState;
using pE.Utility;

namespace pE.Services.Authentication;

/// <summary>
/// IAuthenticationBase over the sign-in API of the server the app came from (same origin, the
/// session in a cookie): POST api/login, GET api/user, POST api/password, POST api/2fa,
/// POST api/logout.
/// </summary>
public class WebAuthentication(HttpClient http, IAppStateBase appState) : IAuthenticationBase
{
    public Task<AuthenticationResultModel> LoginAsync(string account, string password) =>
        Send(() => http.PostAsJsonAsync("api/login", new { Account = account, Password = password }));

    public Task<AuthenticationResultModel> GetUserAsync() => Send(() => http.GetAsync("api/user"));

    public Task<AuthenticationResultModel> ChangePasswordAsync(string password, string newPassword) =>
        Send(() => http.PostAsJsonAsync("api/password", new { Password = password, NewPassword = newPassword }));

    public async Task<AuthenticationResultModel> Set2FAAsync(bool activated)
    {
        var result = await Send(() => http.PostAsJsonAsync("api/2fa", new { Activated = activated }));
        // Only an answer with a readable user changes the app state; on any error code the stored
        // flag stays as it was.
        if (result.User != null)
        {
            appState.Is2FAActivated = result.User.Is2FAActivated;
        }
        return result;
    }

    public void Logout()
    {
        // The request task is discarded, so Logout returns at once and its outcome never reaches
        // the caller.
        _ = http.PostAsync("api/logout", new FormUrlEncodedContent([new("logout", "true")]));
    }

    /// <summary>
    /// 200 gives the user; 204 (nobody signed in) "no_user"; 401 the code the server names ("no_user" when it names none); anything
    /// else, or no answer, "no_connection".
    /// </summary>
    private static async Task<AuthenticationResultModel> Send(Func<Task<HttpResponseMessage>> request)
    {
        try
        {
            // The request is passed as a factory so the HTTP call itself starts inside the try; an
            // exception such as a lost network becomes no_connection.
            using var response = await request();
            // Checked before IsSuccessStatusCode, since 204 counts as success there yet has no
            // body to read.
            if (response.StatusCode == HttpStatusCode.NoContent)
            {
                return new AuthenticationResultModel { out_err = nameof(MSG_CODES.no_user) };
            }
            if (response.IsSuccessStatusCode)
            {
                var user = await response.Content.ReadFromJsonAsync(JsonContext.Default.UserWebApi);
                // A body of JSON null gives no_result; out_value_bool is set only together with a
                // user.
                return user == null
                    ? new AuthenticationResultModel { out_err = nameof(MSG_CODES.no_result) }
                    : new AuthenticationResultModel { User = user, out_value_bool = true };
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return new AuthenticationResultModel { out_err = await ErrorCode(response) ?? nameof(MSG_CODES.no_user) };
            }
            return new AuthenticationResultModel { out_err = nameof(MSG_CODES.no_connection) };
        }
        catch (Exception)
        {
            return new AuthenticationResultModel { out_err = nameof(MSG_CODES.no_connection) };
        }
    }

    private static async Task<string?> ErrorCode(HttpResponseMessage response)
    {
        try
        {
            // A body such as {"error":"x"} gives "x"; a body that is not JSON or lacks that
            // property gives null, which Send replaces with no_user.
            using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            return json.RootElement.TryGetProperty("error", out var error) ? error.GetString() : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
