using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using pE.Services.AppState;
using pE.Services.Platform;
using pE.Services.ServerShared;
using pE.Services.Store;
using pE.Utility;

namespace pE.Services.Authentication;

/// <summary>
/// Knows the app's user. With cloud or both storage it is the user signed in through
/// IAuthenticationBase; with device-only storage (LOCAL) a local user without sign-in, whose id
/// stays under LocalUserKey. Either fills IAppStateBase.UnixTS, IdP ("tpc", the app's own sign-in)
/// and Is2FAActivated. Sign-in and the choice of device-only storage notify; a sign-out reloads
/// the app (AuthenticationLogout), which asks again.
/// </summary>
public class AppAuthenticationStateProvider(IAuthenticationBase authentication, IAppStateBase appState, IPlatformBase platform, CaseHandler device) : AuthenticationStateProvider
{
    /// <summary>
    /// Storage key of the local user's id: the last user signed in on this device (so the device's
    /// rows stay that user's), else an id made at the first device-only start.
    /// </summary>
    public const string LocalUserKey = "localuser" + Appl.ApplicationName;

    private const string IdP = "tpc";

    /// <summary>The user id last told (null: nothing told yet).</summary>
    private string? _toldUserId;

    /// <summary>Asks anew each time: the storage location may have been read since the last call.</summary>
    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        AuthenticationState state;
        if (appState.StorageLocation == STORAGE_LOCATION.LOCAL)
        {
            state = await LocalUserAsync();
        }
        else
        {
            var result = await authentication.GetUserAsync();
            state = result.User != null ? SetUser(result.User.UnixTS, result.User.Alias, result.User.Is2FAActivated, IdP) : SetNobody();
        }

        // A state told before (e.g. before the settings were read) that differs is replaced.
        string userId = state.User.FindFirst(ClaimTypes.NameIdentifier)?.Value ?? string.Empty;
        bool changed = _toldUserId != null && _toldUserId != userId;
        _toldUserId = userId;
        if (changed)
        {
            NotifyAuthenticationStateChanged(Task.FromResult(state));
        }
        return state;
    }

    /// <summary>
    /// Signs in through IAuthenticationBase and keeps the local user row on the device (table
    /// AuthUsers: CredentialHash of account and password, id, alias), which PIN changes check.
    /// Returns null, or the MSG_CODES name of the failure.
    /// </summary>
    public async Task<string?> SignInAsync(string account, string password)
    {
        var result = await authentication.LoginAsync(account, password);
        if (result.User == null)
        {
            return string.IsNullOrEmpty(result.out_err) ? nameof(MSG_CODES.no_user) : result.out_err;
        }

        var saved = await device.Run(new Dictionary<string, string>
        {
            { "@Case_", "Save>>AuthUsers" },
            { "@UnixTS", result.User.UnixTS },
            { "@EmailHash", CredentialHash.Account(account) },
            { "@PasswordHash", CredentialHash.Password(password) },
            { "@Alias", result.User.Alias },
        });
        if (!string.IsNullOrEmpty(saved.out_err))
        {
            await appState.Log("[AppAuthenticationStateProvider] local user row not saved: " + saved.out_err, AppLogLevel.Error);
        }
        await platform.SetAsync(LocalUserKey, result.User.UnixTS);

        Tell(SetUser(result.User.UnixTS, result.User.Alias, result.User.Is2FAActivated, IdP));
        return null;
    }

    /// <summary>Stores device-only storage (LOCAL) and goes on with the local user, without sign-in.</summary>
    public async Task UseLocalAsync()
    {
        await platform.SetAsync(Appl.StorageLocation, ((int)STORAGE_LOCATION.LOCAL).ToString());
        appState.UpdateStorageLocation(STORAGE_LOCATION.LOCAL);
        Tell(await LocalUserAsync());
    }

    private async Task<AuthenticationState> LocalUserAsync()
    {
        string? id = (await platform.GetAsync(LocalUserKey)).out_value_str;
        if (string.IsNullOrEmpty(id))
        {
            id = appState.GenerateUniqueId();
            await platform.SetAsync(LocalUserKey, id);
        }
        // A row without credentials, also when the device's data was deleted since: the profile
        // (AuthenticationExtend) has a row to change, a PIN check finds no password.
        if ((await device.Run(new Dictionary<string, string> { { "@Case_", "SelectExtend>>AuthUsers" }, { "@UnixTS", id } })).rows is not { Count: > 0 })
        {
            await device.Run(new Dictionary<string, string>
            {
                { "@Case_", "Save>>AuthUsers" },
                { "@UnixTS", id },
                { "@EmailHash", string.Empty },
                { "@PasswordHash", string.Empty },
                { "@Alias", string.Empty },
            });
        }
        return SetUser(id, string.Empty, false, "local");
    }

    private AuthenticationState SetUser(string unixTS, string alias, bool is2FAActivated, string authenticationType)
    {
        appState.UnixTS = unixTS;
        appState.IdP = IdP;
        appState.Is2FAActivated = is2FAActivated;
        var identity = new ClaimsIdentity(
        [
            new Claim(ClaimTypes.NameIdentifier, unixTS),
            new Claim(ClaimTypes.Name, alias ?? string.Empty),
        ], authenticationType);
        return new AuthenticationState(new ClaimsPrincipal(identity));
    }

    private AuthenticationState SetNobody()
    {
        appState.UnixTS = string.Empty;
        appState.IdP = string.Empty;
        appState.Is2FAActivated = false;
        return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
    }

    private void Tell(AuthenticationState state)
    {
        _toldUserId = state.User.FindFirst(ClaimTypes.NameIdentifier)?.Value ?? string.Empty;
        NotifyAuthenticationStateChanged(Task.FromResult(state));
    }
}
