namespace pE.Services.Apis;

/// <summary>
/// The signed-in user as the sign-in API gives it (api/login, api/user, api/password, api/2fa).
/// </summary>
public class UserWebApi
{
    /// <summary>The user's id.</summary>
    public string UnixTS { get; set; } = string.Empty;
    public string Alias { get; set; } = string.Empty;
    public bool Is2FAActivated { get; set; }
}
