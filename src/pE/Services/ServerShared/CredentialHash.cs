using System.Security.Cryptography;
using System.Text;

namespace pE.Services.ServerShared;

/// <summary>
/// The hashes of the local user row (table AuthUsers on the device): written at sign-in,
/// compared by AuthenticationChangePin ("ExistsEmailHashPasswordHash>>AuthUsers").
/// </summary>
public static class CredentialHash
{
    /// <summary>SHA-256 (hex) of the account, trimmed and in lower case as the sign-in takes it.</summary>
    public static string Account(string account) => Sha256((account ?? string.Empty).Trim().ToLowerInvariant());

    /// <summary>SHA-256 (hex) of the password as typed.</summary>
    public static string Password(string password) => Sha256(password ?? string.Empty);

    private static string Sha256(string value) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)));
}
