using Microsoft.AspNetCore.Components;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Models;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Utility;

namespace pE.Pages;

/// <summary>
/// The users the signed-in user shares to-dos with (SharingInfo's "Manage"): finds a user by the
/// alias set in the profile and sends that user a sharing request; lists the user's sharing
/// entries, where a received request is accepted or rejected and an entry deleted. Like
/// SharingInfo's partner query, every request goes to the cloud only.
/// </summary>
public partial class SharingUsers
{
    [Inject]
    IAppStateBase _appState { get; set; } = null!;

    [Inject]
    IMessageBoxService _messageBoxService { get; set; } = null!;

    [Inject]
    IDamBase _dam { get; set; } = null!;

    string Alias = string.Empty;
    AuthUsersExtendModel? Found;
    List<SharingUsersModel> list_SharingUsers = new List<SharingUsersModel>();

    protected override Task OnInitializedAsync() => LoadSharingUsers();

    private async Task LoadSharingUsers()
    {
        var readData = await _dam.ReadData<SharingUsersModel>(Parameters("Select>>SharingUsers"));
        if (await IsDone(readData.out_err))
        {
            list_SharingUsers = readData.out_list ?? new List<SharingUsersModel>();
        }
    }

    private async Task OnSearch()
    {
        Found = null;
        if (string.IsNullOrWhiteSpace(Alias))
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T("Please enter an alias."));
            return;
        }

        // The found user's alias and picture only, never the account.
        var readData = await _dam.ReadData<AuthUsersExtendModel>(Parameters("SelectByAlias>>AuthUsers", ("@Alias", Alias.Trim())));
        if (await IsDone(readData.out_err))
        {
            Found = readData.out_list?.FirstOrDefault();
        }
    }

    private async Task OnRequest()
    {
        var scalar = await _dam.Save(Parameters("Save>>SharingUsers", ("@Alias", Found!.Alias), ("@UnixTS", _appState.GenerateUniqueId())));
        if (await IsDone(scalar.out_err))
        {
            Found = null;
            Alias = string.Empty;
            await LoadSharingUsers();
        }
    }

    private async Task OnAnswer(SharingUsersModel item, SHARING_STATUS status)
    {
        var scalar = await _dam.Save(Parameters("UpdateSharingStatus>>SharingUsers", ("@UnixTS", item.UnixTS), ("@SharingStatus", ((int)status).ToString())));
        if (await IsDone(scalar.out_err))
        {
            await LoadSharingUsers();
        }
    }

    private async Task OnDelete(SharingUsersModel item)
    {
        var result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"),
            _appState.T("Do you want to delete this sharing entry? The to-dos you share with each other will no longer be shown to the other."),
            DialogPurpose.Normal, _appState.T("Yes"), _appState.T("No"));
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        var scalar = await _dam.ExecQuery(Parameters("Delete>>SharingUsers", ("@UnixTS", item.UnixTS)));
        if (await IsDone(scalar.out_err))
        {
            await LoadSharingUsers();
        }
    }

    /// <summary>
    /// A request of the signed-in user; "cmd_nosqlite" keeps it from running against local storage.
    /// </summary>
    private Dictionary<string, string> Parameters(string @case, params (string Key, string Value)[] values)
    {
        var dictParameters = new Dictionary<string, string>()
        {
            { "@Case_", @case },
            { "@AuthUsers_UnixTS", _appState.UnixTS },
            { "cmd_nosqlite", "no_local_query" }
        };
        foreach (var (key, value) in values)
        {
            dictParameters[key] = value;
        }
        return dictParameters;
    }

    /// <summary>
    /// True without an error; else shows it: the mistakes the form allows in words, any other with
    /// the default error text.
    /// </summary>
    private async Task<bool> IsDone(string? err)
    {
        if (string.IsNullOrEmpty(err))
        {
            return true;
        }

        string? message = err switch
        {
            nameof(MSG_CODES.no_user) => "No user has this alias.",
            nameof(MSG_CODES.own_alias) => "This is your own alias.",
            nameof(MSG_CODES.record_exists_no_adding) => "A sharing request or partnership with this user already exists.",
            _ => null,
        };
        await _messageBoxService.ShowOkAsync(_appState.T("Error"), message != null ? _appState.T(message) : _appState.T(Appl.DefaultErrorText) + " " + err);
        return false;
    }

    private static string Avatar(string? thumbnail) =>
        string.IsNullOrEmpty(thumbnail) ? "_content/pE/img/avatar.jpg" : "data:" + Appl.DetectMimeFromBase64(thumbnail) + ";base64," + thumbnail;
}
