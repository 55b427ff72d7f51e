using System.Text.Json;
using pE.Services.AppState;
using pE.Utility;

namespace pE.Services.ServerShared;

/// <summary>
/// Reads the stored PIN list (key LocalStorage.pin + ApplicationName) that AuthenticationChangePin
/// writes: the list as JSON, encrypted with the application's pepper; in each entry account and
/// PIN encrypted with the user's PIN pepper.
/// </summary>
public static class CookiePins
{
    /// <summary>
    /// The entry of the user the peppers belong to: (Nonce, PIN, account); the PIN is "" after a
    /// reset. "-1" in every slot when the list can't be read or holds no entry of this user.
    /// </summary>
    public static async Task<(string, string, string)> GetPinCookieValue(string cookieValue, PepperClientInfo peppers)
    {
        try
        {
            var list = await GetPinPinstatusCookieList(cookieValue, peppers);
            using ISecurityServer aes = SecurityServerFactory.Create();
            byte[] pepperPin = await PinPepperAsync(aes, peppers);
            foreach (var entry in list)
            {
                string account;
                try
                {
                    account = await aes.DecryptBase32SecretAsync(entry.EmailHash, pepperPin);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // Another user's entry, or one set under an earlier password.
                    continue;
                }
                if (await aes.HashUsernameAsync(account, peppers.ApplicationNamePepper) != peppers.AccountHash)
                {
                    continue;
                }
                string pin = string.IsNullOrEmpty(entry.Pin) ? string.Empty : await aes.DecryptBase32SecretAsync(entry.Pin, pepperPin);
                return (entry.Nonce, pin, account);
            }
        }
        catch (Exception)
        {
            // Unreadable list: reported as no entry.
        }
        return ("-1", "-1", "-1");
    }

    /// <summary>The stored list with its entries still encrypted; empty when it can't be read.</summary>
    public static async Task<List<PinsModel>> GetPinPinstatusCookieList(string cookieValue, PepperClientInfo peppers)
    {
        if (string.IsNullOrEmpty(cookieValue))
        {
            return new List<PinsModel>();
        }
        try
        {
            using ISecurityServer aes = SecurityServerFactory.Create();
            string json = await aes.DecryptBase32SecretAsync(cookieValue, peppers.ApplicationNamePepper);
            return JsonSerializer.Deserialize(json, JsonContext.Default.ListPinsModel) ?? new List<PinsModel>();
        }
        catch (Exception)
        {
            return new List<PinsModel>();
        }
    }

    /// <summary>The PIN pepper exactly as AuthenticationChangePin derives it when it writes an entry.</summary>
    private static async Task<byte[]> PinPepperAsync(ISecurityServer aes, PepperClientInfo peppers)
    {
        string dynamicPepper = await aes.GenerateDeterministicPepperAsync($"dynamicpepper: {peppers.PasHash} {Appl.ApplicationName} {peppers.AccountHash}");
        return await aes.DecryptPepperAsync(dynamicPepper);
    }
}
