/*
 * Code-behind of a Blazor component that shows which accepted partners a to-do item is shared with
 * and offers the item's text for external sharing. On first render, unless storage is local, it
 * loads the to-do's user assignments and then the partner list, which uses those assignments to
 * preset each checkbox. It then reads a "title: text" value for the item and copies it to the
 * clipboard. Checkbox changes rebuild a JSON list of all partners, which OnSave sends together
 * with the to-do key. Failures are shown in a message box instead of being thrown, and a
 * successful save is reported to the parent through OnClickSave.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using pE.DbApp.Models;
using pE.Models;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.Platform;
using System.Text.Json;
using pE.Utility;
using nortetix.UI.Services;
using nortetix.UI;

namespace pE.Pages;

public partial class SharingInfo
{
    [Parameter]
    public string? UnixTS { get; set; }

    [Parameter]
    public bool ShareExternally { get; set; }

    /// <summary>
    /// Invoked only after a successful save, with true when no partner is left checked.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnClickSave { get; set; }

    [Parameter]
    public EventCallback<TodoModel> OnClickCancel { get; set; }

    [Parameter]
    public EventCallback<TodoModel> OnClickDelete { get; set; }

    [Inject]
    IAppStateBase _appState { get; set; } = null!;

    [Inject]
    IPlatformBase _platform { get; set; } = null!;

    [Inject]
    IMessageBoxService _messageBoxService { get; set; } = null!;

    [Inject]
    IDamBase _dam { get; set; } = null!;

    [CascadingParameter(Name = "OpenModalCallback")]
    public Action? OpenModalCallback { get; set; }

    /// <summary>
    /// Set only by OnCheckedSharingUser. OnSave sends whatever it holds, so it is empty until a
    /// rebuild has produced at least one entry.
    /// </summary>
    string JsonSharingUsers = string.Empty;
    List<SharingInfoModel>? list_SharingUsers = new List<SharingInfoModel>();
    /// <summary>
    /// Filled by LoadAuthUsersTodo and read by LoadSharingUsers, so it must be loaded first.
    /// </summary>
    List<AuthUsersTodoModel>? list_AuthUsersTodo = new List<AuthUsersTodoModel>();

    /// <summary>
    /// Starts as true, so the first render copies the text unless the value is changed before then.
    /// </summary>
    bool IsTextCopyToClipboard = true;
    string? Title;
    string? Text;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            // Runs the loads once. StateHasChanged is called afterwards because the data arrives
            // after the first render has already drawn the page.
            if (firstRender)
            {
                // With local storage both partner lists stay empty, but the external-sharing text
                // is still loaded and copied.
                if (_appState.StorageLocation != Services.AppState.STORAGE_LOCATION.LOCAL)
                {
                    // The order matters: presetting the checkboxes in LoadSharingUsers relies on
                    // the assignments loaded here.
                    await LoadAuthUsersTodo();
                    await LoadSharingUsers();
                }

                // A null key is passed on as an empty string.
                await LoadShareExternallyData(UnixTS ?? string.Empty);
                await copyTextToClipboard(IsTextCopyToClipboard);

                StateHasChanged();
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "OnAfterRenderAsync", "SharingInfo.razor")
                  );
        }
    }

    private async Task LoadSharingUsers()
    {
        try
        {
            // Clears the existing list so that repeated loads do not add duplicate partners.
            if (list_SharingUsers != null)
            {
                list_SharingUsers.Clear();
            }

            var dictParameters = new Dictionary<string, string>()
            {
                { "@Case_", "Select>>SharingUsers" },
                { "@AuthUsers_UnixTS", _appState.UnixTS },
                { "cmd_nosqlite", "no_local_query" }
            };

            var readData = await _dam.ReadData<SharingUsersModel>(dictParameters);
            if (readData != null && readData.out_list != null && string.IsNullOrEmpty(readData.out_err))
            {
                // A partner is preset as checked when an assignment for this to-do has a non-empty
                // ShareFrom key and its AuthUsers_UnixTS equals either the item's AuthUsers_UnixTS
                // or its AuthUsers_ShareTo_UnixTS.
                foreach (SharingUsersModel item in readData.out_list)
                {
                    bool isChecked = false;

                    if (list_AuthUsersTodo.Any(x => x.Todo_UnixTS == UnixTS && x.AuthUsers_UnixTS == item.AuthUsers_UnixTS && !string.IsNullOrEmpty(x.AuthUsers_ShareFrom_UnixTS)))
                    {
                        isChecked = true;
                    }
                    if (list_AuthUsersTodo.Any(x => x.Todo_UnixTS == UnixTS && x.AuthUsers_UnixTS == item.AuthUsers_ShareTo_UnixTS && !string.IsNullOrEmpty(x.AuthUsers_ShareFrom_UnixTS))) 
                    {
                        isChecked = true;
                    }
                    // Only accepted partners are listed; other sharing states are dropped even if
                    // an assignment matched them.
                    if (item != null && item.SharingStatus == (int)SHARING_STATUS.Accepted)
                    {
                        // The current user is stored as the owner and Int__AuthUsers_UnixTS as the
                        // target. OnCheckedSharingUser later writes that target out as
                        // AuthUsers_UnixTS.
                        list_SharingUsers.Add(new SharingInfoModel
                        {
                            IsChecked = isChecked,
                            Alias = item.Int__Alias,
                            AliasImgJpegThumbnail = item.Int__AliasImgJpegThumbnail,
                            AuthUsers_UnixTS = _appState.UnixTS,
                            AuthUsers_ShareTo_UnixTS = item.Int__AuthUsers_UnixTS
                        });
                    }
                }
            }
            else
            {
                // Without a reported error, the query case name is shown so the message still
                // identifies which read failed.
                string err = readData != null && !string.IsNullOrEmpty(readData.out_err) ? readData.out_err : "Select>>SharingUsers";
                await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                      _appState.T(Appl.DefaultErrorText) + " " + err
                      );
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "LoadSharingUsers", "SharingInfo.razor")
                  );
        }
    }

    private async Task LoadAuthUsersTodo()
    {
        try
        {
            if (list_AuthUsersTodo != null)
            {
                list_AuthUsersTodo.Clear();
            }

            var dictParameters = new Dictionary<string, string>()
            {
                { "@Case_", "Select>>AuthUsersTodo" },
                { "@Todo_UnixTS", UnixTS }
            };

            var readData = await _dam.ReadData<AuthUsersTodoModel>(dictParameters);
            if (readData != null && readData.out_list != null && string.IsNullOrEmpty(readData.out_err))
            {
                // Replaces the list with the result. On failure the cleared list remains, so no
                // partner gets preset as checked.
                list_AuthUsersTodo = readData.out_list;
            }
            else
            {
                string err = readData != null && !string.IsNullOrEmpty(readData.out_err) ? readData.out_err : "Select>>AuthUsersTodo";
                await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                      _appState.T(Appl.DefaultErrorText) + " " + err
                      );
            }
        }
        catch (Exception ex) 
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "LoadAuthUsersTodo", "SharingInfo.razor")
                  );
        }
    }

    private async Task OnSave()
    {
        try
        {
            var dictParameters = new Dictionary<string, string>()
            {
                { "@Case_", "Save>>AuthUsersTodo" },
                { "@Todo_UnixTS", UnixTS },
                { "@SharingUsersUnixTS", JsonSharingUsers },
            };

            var scalar = await _dam.Save(dictParameters);
            if (scalar != null && string.IsNullOrEmpty(scalar.out_err))
            {
                if (OnClickSave.HasDelegate)
                {
                    // Example: with three listed partners all unchecked, the callback receives
                    // true; with any one checked, it receives false.
                    await OnClickSave.InvokeAsync(!list_SharingUsers.Any(x => x.IsChecked == true));
                }
            }
            else
            {
                string err = scalar != null && !string.IsNullOrEmpty(scalar.out_err) ? scalar.out_err : "Save>>AuthUsersTodo";
                await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                      _appState.T(Appl.DefaultErrorText) + " " + err
                      );
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "OnSave", "SharingInfo.razor")
                  );
        }
    }

    /// <summary>
    /// Serialises every listed partner, not just the checked ones. Unchecked partners are written
    /// with "0", so the save receives the full state.
    /// </summary>
    private async Task OnCheckedSharingUser()
    {
        try
        {
            // IsChecked erzeugt einen JSON-String
            List<SharingInfoJsonModel> sharingUsers = new List<SharingInfoJsonModel>();
            if (list_SharingUsers != null)
            {
                foreach (var entry in list_SharingUsers)
                {
                    // The short delay before each GenerateUniqueId call spaces the calls out in
                    // time, giving one new id per entry.
                    await Task.Delay(5);
                    string unixTS = _appState.GenerateUniqueId();

                    sharingUsers.Add(new SharingInfoJsonModel
                    {
                        IsChecked = entry.IsChecked == true ? "1" : "0",
                        AuthUsers_UnixTS = entry.AuthUsers_ShareTo_UnixTS,
                        AuthUsers_ShareFrom_UnixTS = _appState.UnixTS,
                        UnixTS = unixTS,
                        DisplayName = entry.Alias ?? string.Empty
                    });
                }
            }

            // With an empty partner list the previous JSON is kept rather than being replaced by
            // an empty array.
            if (sharingUsers.Count > 0)
            {
                // Uses the source-generated JsonContext type info for the list.
                JsonSharingUsers = JsonSerializer.Serialize(sharingUsers, JsonContext.Default.ListSharingInfoJsonModel);
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "OnCheckedSharingUser", "SharingInfo.razor")
                  );
        }
    }

    private async Task LoadShareExternallyData(string unixTS)
    {
        try
        {
            var dictParameters = new Dictionary<string, string>()
            {
                { "@Case_", "SharingInfoByUnixTS>>Todo" },
                { "@UnixTS", unixTS }
            };

            var scalar = await _dam.Scalar(dictParameters);
            // Splits at the first ": ". For example, "Call back: at 5" gives Title "Call back" and
            // Text "at 5". A value without the separator becomes the Title, with an empty Text. On
            // error or an empty value, Title and Text keep their previous contents.
            if (scalar != null && string.IsNullOrEmpty(scalar.out_err) && !string.IsNullOrEmpty(scalar.out_value_str))
            {
                int split = scalar.out_value_str.IndexOf(": ");
                Title = split >= 0 ? scalar.out_value_str.Substring(0, split) : scalar.out_value_str;
                Text = split >= 0 ? scalar.out_value_str.Substring(split + 2) : string.Empty;
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "LoadShareExternallyData", "SharingInfo.razor")
                  );
        }
    }

    private async Task copyTextToClipboard(bool isTextCopyToClipboard)
    {
        try
        {
            if (isTextCopyToClipboard)
            {
                string title = Title ?? string.Empty;
                // The text is rebuilt as "Title: Text" only when the title is not blank. A blank
                // title leaves callText empty, and nothing is copied.
                string callText = !string.IsNullOrWhiteSpace(title) ? title + ": " + (Text ?? string.Empty) : "";

                if (!string.IsNullOrWhiteSpace(callText))
                {
                    await _platform.CopyTextToClipboard(callText);
                }
            }
            else
            {
                // When copying is turned off, the clipboard is overwritten with an empty string.
                await _platform.CopyTextToClipboard(string.Empty);
            }
        }
        catch (Exception ex)
        {
            await _messageBoxService.ShowOkAsync(_appState.T("Error"),
                  _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, "copyTextToClipboard", "SharingInfo.razor")
                  );
        }
    }
}
