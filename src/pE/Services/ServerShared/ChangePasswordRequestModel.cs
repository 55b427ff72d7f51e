namespace pE.Services.ServerShared;

/// <summary>
/// The form of AuthenticationChangePassword and AuthenticationChangePin (there NewPassword is the PIN).
/// </summary>
public class ChangePasswordRequestModel
{
    public string Account { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string NewPassword { get; set; } = string.Empty;
    public string NewPasswordRepeat { get; set; } = string.Empty;
}
