using pE.Services.Apis;
using pE.Services.SqlClient;

namespace pE.Services.Authentication;

/// <summary>
/// The sign-in service: signs a user in by account and password, tells who is signed in, changes
/// the password, switches the 2FA flag and signs out. WebAuthentication is the browser's.
/// </summary>
public interface IAuthenticationBase
{
    Task<AuthenticationResultModel> LoginAsync(string account, string password);

    /// <summary>The signed-in user; out_err "no_user" when nobody is signed in.</summary>
    Task<AuthenticationResultModel> GetUserAsync();

    Task<AuthenticationResultModel> ChangePasswordAsync(string password, string newPassword);

    /// <summary>Switches the signed-in user's 2FA flag; IAppStateBase.Is2FAActivated follows.</summary>
    Task<AuthenticationResultModel> Set2FAAsync(bool activated);

    /// <summary>Ends the session; started, not awaited (native apps, AuthenticationLogout).</summary>
    void Logout();
}

/// <summary>
/// Result of a sign-in request: the user, or in out_err a MSG_CODES name (AuthenticationError
/// shows it).
/// </summary>
public class AuthenticationResultModel : ScalarModel
{
    public UserWebApi? User { get; set; }
}
