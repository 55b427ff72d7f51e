namespace pE.Services.AppState;

/// <summary>
/// One entry of the stored, encrypted PIN list (key LocalStorage.pin + ApplicationName).
/// </summary>
public class PinsModel
{
    public string Nonce { get; set; } = string.Empty;
    /// <summary>Encrypted PIN; "" = no PIN.</summary>
    public string Pin { get; set; } = string.Empty;
    /// <summary>Encrypted account.</summary>
    public string EmailHash { get; set; } = string.Empty;
}
