namespace pE.Services.ServerShared;

/// <summary>
/// Hashing and encryption of the credentials and PINs kept on the device. Peppers are 32-byte
/// keys; a text pepper (GenerateDeterministicPepperAsync) becomes bytes through
/// DecryptPepperAsync. Used inside a using block (SecurityServerFactory.Create()).
/// </summary>
public interface ISecurityServer : IDisposable
{
    /// <summary>The bytes of a pepper text from GenerateDeterministicPepperAsync; "" gives the application's own pepper.</summary>
    Task<byte[]> DecryptPepperAsync(string pepper);

    /// <summary>The same pepper text for the same seed (HMAC-SHA256 under the application's pepper).</summary>
    Task<string> GenerateDeterministicPepperAsync(string seed);

    /// <summary>PBKDF2-SHA256 of the password, salted with the account and the pepper.</summary>
    Task<string> HashCredentialsAsync(string password, string account, byte[] pepper);

    /// <summary>HMAC-SHA256 of the account (trimmed, lower case) under the pepper.</summary>
    Task<string> HashUsernameAsync(string account, byte[] pepper);

    /// <summary>AES-256-CBC with a random IV and an HMAC-SHA256 tag, as Base32 text.</summary>
    Task<string> EncryptBase32SecretAsync(string plain, byte[] pepper);

    /// <summary>The text EncryptBase32SecretAsync encrypted under the same pepper; a CryptographicException otherwise.</summary>
    Task<string> DecryptBase32SecretAsync(string secret, byte[] pepper);
}
