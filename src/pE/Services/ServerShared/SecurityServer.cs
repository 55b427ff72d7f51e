using System.Security.Cryptography;
using System.Text;
using pE.Utility;

namespace pE.Services.ServerShared;

/// <summary>
/// ISecurityServer with .NET's cryptography (AES in the browser: see AesCbc). A secret is Base32 of IV (16 bytes), AES-256-CBC
/// cipher text and HMAC-SHA256 tag (32 bytes) over IV and cipher text; the AES and HMAC keys are
/// derived from the pepper. It keeps no key material between calls.
/// </summary>
internal sealed class SecurityServer : ISecurityServer
{
    /// <summary>
    /// PBKDF2 rounds: the browser runs them in interpreted WebAssembly, where 10,000 take well
    /// under a second.
    /// </summary>
    private const int Iterations = 10_000;

    private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

    /// <summary>The application's pepper; it ships with the app, so it separates apps, not users.</summary>
    private static readonly byte[] ApplicationPepper = SHA256.HashData(Encoding.UTF8.GetBytes("pE.ApplicationNamePepper:" + Appl.ApplicationName));

    public Task<byte[]> DecryptPepperAsync(string pepper)
    {
        if (string.IsNullOrEmpty(pepper))
        {
            return Task.FromResult((byte[])ApplicationPepper.Clone());
        }
        byte[] bytes = Convert.FromBase64String(pepper);
        if (bytes.Length != 32)
        {
            throw new CryptographicException("A pepper has 32 bytes.");
        }
        return Task.FromResult(bytes);
    }

    public Task<string> GenerateDeterministicPepperAsync(string seed) =>
        Task.FromResult(Convert.ToBase64String(HMACSHA256.HashData(ApplicationPepper, Encoding.UTF8.GetBytes(seed ?? string.Empty))));

    public Task<string> HashCredentialsAsync(string password, string account, byte[] pepper)
    {
        byte[] salt = HMACSHA256.HashData(pepper, Encoding.UTF8.GetBytes("salt:" + Normalize(account)));
        return Task.FromResult(Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256, 32)));
    }

    public Task<string> HashUsernameAsync(string account, byte[] pepper) =>
        Task.FromResult(Convert.ToBase64String(HMACSHA256.HashData(pepper, Encoding.UTF8.GetBytes("account:" + Normalize(account)))));

    public async Task<string> EncryptBase32SecretAsync(string plain, byte[] pepper)
    {
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] cipher = await AesCbc(true, Key(pepper, "enc"), iv, Encoding.UTF8.GetBytes(plain ?? string.Empty));
        byte[] tag = HMACSHA256.HashData(Key(pepper, "mac"), Concat(iv, cipher));
        return ToBase32(Concat(Concat(iv, cipher), tag));
    }

    public async Task<string> DecryptBase32SecretAsync(string secret, byte[] pepper)
    {
        byte[] data = FromBase32(secret ?? string.Empty);
        // IV, at least one AES block, tag.
        if (data.Length < 16 + 16 + 32)
        {
            throw new CryptographicException("Not a secret of this application.");
        }
        byte[] iv = data[..16];
        byte[] cipher = data[16..^32];
        byte[] tag = data[^32..];
        if (!CryptographicOperations.FixedTimeEquals(tag, HMACSHA256.HashData(Key(pepper, "mac"), Concat(iv, cipher))))
        {
            throw new CryptographicException("The secret was not encrypted with this pepper.");
        }
        return Encoding.UTF8.GetString(await AesCbc(false, Key(pepper, "enc"), iv, cipher));
    }

    public void Dispose()
    {
        // Nothing to release: every call makes and drops its own keys.
    }

    /// <summary>
    /// AES-256-CBC with PKCS#7 padding: .NET's Aes, or in the browser, where .NET has no AES, the
    /// browser's own (Web Crypto, pE_Crypto.aesCbc). Both give the same bytes.
    /// </summary>
    private static async Task<byte[]> AesCbc(bool encrypt, byte[] key, byte[] iv, byte[] data)
    {
        if (OperatingSystem.IsBrowser())
        {
            return Convert.FromBase64String(await BrowserCrypto.AesCbc(encrypt, Convert.ToBase64String(key), Convert.ToBase64String(iv), Convert.ToBase64String(data)));
        }
        using Aes aes = Aes.Create();
        aes.Key = key;
        return encrypt ? aes.EncryptCbc(data, iv, PaddingMode.PKCS7) : aes.DecryptCbc(data, iv, PaddingMode.PKCS7);
    }

    private static string Normalize(string account) => (account ?? string.Empty).Trim().ToLowerInvariant();

    private static byte[] Concat(byte[] first, byte[] second) => [.. first, .. second];

    private static byte[] Key(byte[] pepper, string purpose) => HMACSHA256.HashData(pepper, Encoding.UTF8.GetBytes(purpose));

    /// <summary>RFC 4648 Base32 without padding.</summary>
    private static string ToBase32(byte[] data)
    {
        var text = new StringBuilder((data.Length * 8 + 4) / 5);
        int buffer = 0, bits = 0;
        foreach (byte b in data)
        {
            buffer = ((buffer << 8) | b) & 0xFFFF;
            bits += 8;
            while (bits >= 5)
            {
                text.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                bits -= 5;
            }
        }
        if (bits > 0)
        {
            text.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
        }
        return text.ToString();
    }

    private static byte[] FromBase32(string text)
    {
        var data = new List<byte>(text.Length * 5 / 8);
        int buffer = 0, bits = 0;
        foreach (char c in text.TrimEnd('='))
        {
            int value = Base32Alphabet.IndexOf(char.ToUpperInvariant(c));
            if (value < 0)
            {
                throw new CryptographicException("Not Base32 text.");
            }
            buffer = ((buffer << 5) | value) & 0xFFFF;
            bits += 5;
            if (bits >= 8)
            {
                data.Add((byte)(buffer >> (bits - 8)));
                bits -= 8;
            }
        }
        return data.ToArray();
    }
}

/// <summary>The browser's AES (wwwroot/pE_Crypto.js, loaded by the page).</summary>
internal static partial class BrowserCrypto
{
    /// <summary>Key, IV, data and result as Base64.</summary>
    [System.Runtime.InteropServices.JavaScript.JSImport("globalThis.pE_Crypto.aesCbc")]
    [System.Runtime.Versioning.SupportedOSPlatform("browser")]
    internal static partial Task<string> AesCbc(bool encrypt, string key, string iv, string data);
}
