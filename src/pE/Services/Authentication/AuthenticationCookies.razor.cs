/*
 * Lists the values this application keeps in platform storage in a table and lets the user delete
 * them one by one or all at once. LoadCookies fills the cookies dictionary from the OAuth token
 * key, the storage location key and one key per public field of LocalStorageModel, masking some
 * values as asterisks. OnInitializedAsync runs it once, and every delete runs it again before
 * re-rendering. A value of exactly six asterisks marks an entry whose delete button is disabled
 * and which delete-all skips. Deleting the storage location or deleting all entries ends with
 * OnLogout, and OnChangeVisibleCookies reports when the panel should hide or show.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Utility;
using System.Reflection;

namespace pE.Services.Authentication
{
    /// <summary>
    /// Component for managing authentication cookies and local storage items.
    /// </summary>
    public class AuthenticationCookies : ComponentBase
    {
        /// <summary>
        /// Filled by reflection in LoadCookies. Each public instance field of LocalStorageModel
        /// holds a key prefix, read from _localStorageModel.
        /// </summary>
        private FieldInfo[] _fields = Array.Empty<FieldInfo>();
        /// <summary>
        /// Maps each storage key to the text shown for it. "******" (six asterisks) means masked
        /// and not deletable; "*****" (five) means masked but deletable.
        /// </summary>
        private Dictionary<string, string>? cookies;

        #region Injected Services

        /// <summary>
        /// Gets or sets the global state management service.
        /// </summary>
        [Inject]
        private IGlobalStateBase _globalState { get; set; } = default!;

        /// <summary>
        /// Gets or sets the application state service.
        /// </summary>
        [Inject]
        private IAppStateBase _appState { get; set; } = default!;

        /// <summary>
        /// Gets or sets the platform service for localized storage operations.
        /// </summary>
        [Inject]
        private IPlatformBase _platform { get; set; } = default!;

        /// <summary>
        /// Gets or sets the message box service for user interactions.
        /// </summary>
        [Inject]
        private IMessageBoxService _messageBoxService { get; set; } = default!;
        #endregion

        #region Parameters

        /// <summary>
        /// Event callback to notify visibility changes of the cookies panel.
        /// </summary>
        [Parameter]
        public EventCallback<bool> OnChangeVisibleCookies { set; get; }

        /// <summary>
        /// Event callback triggered when the user logs out.
        /// </summary>
        [Parameter]
        public EventCallback OnLogout { set; get; }

        /// <summary>
        /// Enables the OAuth token deletion button.
        /// </summary>
        [Parameter]
        public bool OauthTokenEnableDeleteButton { set; get; }
        #endregion

        /// <summary>
        /// Builds the markup of the cookies panel.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container mt-2");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-striped table-hover");
            builder.OpenElement(4, "thead");
            builder.OpenElement(5, "tr");
            builder.OpenElement(6, "th");
            builder.AddAttribute(7, "scope", "col");
            builder.AddContent(8, _appState.T("Cookies"));
            builder.CloseElement();
            builder.AddMarkupContent(9, "<th scope=\"col\"></th>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "tbody");
            if (cookies is not null)
            {
                // Each row's delete lambda captures that iteration's cookie, so each button
                // removes its own key.
                foreach (var cookie in cookies)
                {
                    builder.OpenElement(12, "tr");
                    builder.OpenElement(13, "td");
                    builder.AddAttribute(14, "class", "text-break");
                    builder.AddContent(15, cookie.Key);
                    builder.AddContent(16, " : ");
                    builder.OpenElement(17, "b");
                    builder.AddContent(18, cookie.Value);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(20, "td");
                    builder.AddAttribute(21, "class", "text-end");
                    builder.OpenComponent<P11Button>(22);
                    builder.AddComponentParameter(23, "AriaLabel", _appState.T("Delete cookie") + " " + cookie.Key);
                    builder.AddComponentParameter(24, "ButtonVariant", ButtonVariant.Danger);
                    builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick_DeleteCookie(cookie.Key)));
                    // Only an exact six-asterisk value disables the button; the five-asterisk
                    // OAuth mask leaves it enabled.
                    builder.AddComponentParameter(26, "IsDisabled", cookie.Value == "******");
                    builder.AddComponentParameter(27, "IconClass", "bi bi-trash");
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The delete-all and close buttons are drawn only when the app is not running on a
            // phone.
            if (_appState is not null && !_appState.IsPhone)
            {
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "d-flex w-100 gap-4 mt-4");

                builder.OpenComponent<P11Button>(30);
                builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick_DeleteAllCookies));
                builder.AddComponentParameter(32, "Text", _appState.T("Delete all cookies"));
                builder.AddComponentParameter(33, "CssClass", "flex-fill");
                builder.CloseComponent();

                builder.OpenComponent<P11Button>(35);
                builder.AddComponentParameter(36, "Text", _appState.T("Close"));
                builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
                builder.AddComponentParameter(38, "ButtonVariant", ButtonVariant.Secondary);
                builder.AddComponentParameter(39, "CssClass", "flex-fill");
                builder.CloseComponent();

                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // cookies is created once and reused, since LoadCookies clears it instead of replacing
            // it; from here on it is not null.
            if (cookies is null)
            {
                cookies = new Dictionary<string, string>();
            }

            await LoadCookies();
        }

        /// <summary>
        /// Loads authentication cookies and local storage items.
        /// </summary>
        private async Task LoadCookies()
        {
            _fields = typeof(LocalStorageModel).GetFields(BindingFlags.Public | BindingFlags.Instance);

            if (cookies is not null)
            {
                cookies.Clear();
            }

            // Entries are added only when a read returns no out_err and a non-empty value, so
            // missing keys produce no row.
            var oauthToken = await _platform.GetAsync(Appl.OauthToken);
            if (oauthToken is not null && string.IsNullOrEmpty(oauthToken.out_err) && string.IsNullOrEmpty(oauthToken.out_value_str) is false)
            {
                // Both values hide the token; OauthTokenEnableDeleteButton only decides whether
                // its row can be deleted. With the flag false, the six-asterisk mask disables the
                // button and delete-all skips the token.
                cookies.Add(Appl.OauthToken, OauthTokenEnableDeleteButton ? "*****" : "******");
            }

            var storageLocation = await _platform.GetAsync(Appl.StorageLocation);
            if (storageLocation is not null && string.IsNullOrEmpty(storageLocation.out_err) && string.IsNullOrEmpty(storageLocation.out_value_str) is false)
            {
                cookies.Add(Appl.StorageLocation, storageLocation.out_value_str);
            }

            foreach (var localStorage in _fields)
            {
                // The field's value, not its name, is the key prefix; the stored key is that
                // prefix followed by ApplicationName.
                object? cookiename = localStorage.GetValue(_localStorageModel);

                var cookie = await _platform.GetAsync($"{cookiename}{Appl.ApplicationName}");
                // Dictionary.Add throws if two sources produce the same key, for example two
                // LocalStorageModel fields holding the same prefix.
                if (cookie is not null && string.IsNullOrEmpty(cookie.out_err) && string.IsNullOrEmpty(cookie.out_value_str) is false && cookies is not null && cookiename is not null)
                {
                    // The realm key is always masked with six asterisks, so this panel cannot
                    // delete it, either singly or through delete-all.
                    if(cookiename.ToString() == _localStorageModel.realmkey)
                    {
                        cookies.Add($"{cookiename}{Appl.ApplicationName}", "******");
                    }
                    else
                    {
                        cookies.Add($"{cookiename}{Appl.ApplicationName}", cookie.out_value_str);
                    }
                }
            }
        }
        private readonly LocalStorageModel _localStorageModel = new();

        /// <summary>
        /// Deletes a specific cookie and handles logout if it's the storage location cookie.
        /// </summary>
        private async Task OnClick_DeleteCookie(string cookie)
        {
            // Removing the storage location needs a Yes in the confirmation box. Yes removes it,
            // reloads the table, re-renders and then raises OnLogout; Ok, No and Cancel leave
            // everything as it was.
            if (cookie == Appl.StorageLocation)
            {
                switch (await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"),
                    _appState.T("If you delete the cookie storage location, you will be automatically logged out. Would you like to continue with the deletion process?"),
                    nortetix.UI.DialogPurpose.Question, _appState.T("Yes"), _appState.T("No")))
                {
                    case MessageBoxResult.Ok:
                        break;
                    case MessageBoxResult.Yes:

                        await _platform.RemoveAsync(cookie);
                        await LoadCookies();

                        StateHasChanged();
                        if (cookie == Appl.StorageLocation && OnLogout.HasDelegate)
                        {
                            await OnLogout.InvokeAsync();
                        }
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Other keys are removed without confirmation and without logging out.
                await _platform.RemoveAsync(cookie);
                await LoadCookies();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Deletes all cookies except platform cookie and realm key.
        /// </summary>
        private async Task OnClick_DeleteAllCookies()
        {
            // The panel is reported hidden before the confirmation box opens. No and Cancel report
            // it visible again, while Yes and Ok leave it hidden.
            if (OnChangeVisibleCookies.HasDelegate)
            {
                await OnChangeVisibleCookies.InvokeAsync(false);
            }

            switch (await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"),
                _appState.T("Do you want to delete all cookies?"),
                nortetix.UI.DialogPurpose.Question, _appState.T("Yes"), _appState.T("No")))
            {
                case MessageBoxResult.Ok:
                    break;
                case MessageBoxResult.Yes:


                    if (cookies is not null)
                    {
                        // Removal touches only storage, not the dictionary, so the enumeration
                        // stays valid. LoadCookies rebuilds the dictionary after the loop.
                        foreach (var cookie in cookies)
                        {
                            // Entries masked with six asterisks are skipped: the realm key always,
                            // and the OAuth token unless OauthTokenEnableDeleteButton is set.
                            if (cookie.Value != "******")
                            {
                                await _platform.RemoveAsync(cookie.Key);
                            }
                        }
                    }

                    await LoadCookies();

                    StateHasChanged();
                    // A Yes always ends in OnLogout, even when no entry was removed.
                    if (OnLogout.HasDelegate)
                    {
                        await OnLogout.InvokeAsync();
                    }
                    break;
                case MessageBoxResult.No:
                    if (OnChangeVisibleCookies.HasDelegate)
                    {
                        await OnChangeVisibleCookies.InvokeAsync(true);
                    }
                    break;
                case MessageBoxResult.Cancel:
                    if (OnChangeVisibleCookies.HasDelegate)
                    {
                        await OnChangeVisibleCookies.InvokeAsync(true);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Closes the cookies panel.
        /// </summary>
        private async Task HandleCancel()
        {
            // Closing only reports the panel hidden; the table contents are kept.
            if (OnChangeVisibleCookies.HasDelegate)
            {
                await OnChangeVisibleCookies.InvokeAsync(false);
            }
        }
    }
}
