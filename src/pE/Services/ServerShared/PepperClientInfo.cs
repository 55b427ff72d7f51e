namespace pE.Services.ServerShared;

/// <summary>
/// The peppers and hashes of the user who sets or reads a PIN (AuthenticationChangePin, CookiePins).
/// </summary>
public class PepperClientInfo
{
    /// <summary>The application's pepper: encrypts the stored PIN list.</summary>
    public byte[] ApplicationNamePepper { get; set; } = [];
    /// <summary>ISecurityServer.HashCredentialsAsync of password and account.</summary>
    public string PasHash { get; set; } = string.Empty;
    /// <summary>ISecurityServer.HashUsernameAsync of the account.</summary>
    public string AccountHash { get; set; } = string.Empty;
}
