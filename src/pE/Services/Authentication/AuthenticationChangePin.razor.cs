/*
 * Shows a Change PIN dialog. When the entered account and current password match a user row stored
 * on the device, it writes an encrypted PIN for that account into a list kept in platform storage.
 * BuildRenderTree draws an optional open button and, while Visible is true, a form bound to Model
 * and to the resetPin flag; Save runs HandleChangePin and Cancel runs HandleCancel.
 * HandleChangePin checks the user through the database module and derives a per-user key from the
 * credentials. It then reads the stored PIN list through CookiePins, updates or appends this
 * account's entry, and re-encrypts and saves the whole list. On success or cancel the form is
 * cleared, the dialog closes and the parent is told through VisibleChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Services.ServerShared;
using pE.Utility;
using System.Text.Json;

namespace pE.Services.Authentication
{
    /// <summary>
    /// Component for changing the user's PIN.
    /// </summary>
    public class AuthenticationChangePin : ComponentBase
    {
        /// <summary>
        /// Null or empty means no alert is drawn. HandleChangePin clears it to null at the start of
        /// each save, and ResetInternalState sets it to empty.
        /// </summary>
        private string? _errorMessage;
        /// <summary>
        /// When true, the New PIN input is disabled and the save stores an empty PIN instead of an
        /// encrypted one. HandleChangePin also sets it when the new PIN is blank.
        /// ResetInternalState does not clear it, so the checkbox stays ticked the next time the
        /// dialog opens.
        /// </summary>
        private bool resetPin;
        /// <summary>
        /// Drives the Save button's IsLoading parameter while HandleChangePin runs; every exit path
        /// of that method sets it back to false.
        /// </summary>
        private bool isLoading;

        #region Injected Services

        /// <summary>
        /// Gets or sets the toast service for showing toast messages.
        /// </summary>
        [Inject]
        IToastService _toastService { get; set; } = default!;

        /// <summary>
        /// Gets or sets the application state service.
        /// </summary>
        [Inject]
        private IAppStateBase _appState { get; set; } = default!;

        /// <summary>
        /// Gets or sets the platform service.
        /// </summary>
        [Inject]
        private IPlatformBase _platform { get; set; } = default!;

        /// <summary>
        /// Gets or sets the global state service.
        /// </summary>
        [Inject]
        private IGlobalStateBase _globalState { get; set; } = default!;

        /// <summary>
        /// Gets or sets the database access module.
        /// </summary>
        [Inject]
        private IDamBase _dam { get; set; } = default!;

        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// Gets or sets the authentication service.
        /// </summary>
        [Inject]
        private IAuthenticationBase _authentication { get; set; } = default!;

        /// <summary>
        /// Gets or sets the JavaScript interop service.
        /// </summary>
        [Inject]
        protected IJSRuntime _jsRuntime { get; set; } = default!;

        /// <summary>
        /// Gets or sets the message box service.
        /// </summary>
        [Inject]
        IMessageBoxService _messageBoxService { get; set; } = default!;
        #endregion

        #region Parameters

        /// <summary>
        /// Controls the visibility of the PIN change dialog.
        /// </summary>
        [Parameter]
        public bool Visible { get; set; }

        /// <summary>
        /// Event callback triggered when the visibility of the dialog changes.
        /// </summary>
        [Parameter]
        public EventCallback<bool> VisibleChanged { get; set; }

        /// <summary>
        /// Controls whether the button to open the dialog is hidden.
        /// </summary>
        [Parameter]
        public bool IsOpenButtonHidden { get; set; }

        /// <summary>
        /// Event callback triggered when the password/PIN is successfully changed.
        /// </summary>
        [Parameter]
        public EventCallback OnChangedPassword { get; set; }

        /// <summary>
        /// Indicates whether to use native platform features.
        /// </summary>
        [Parameter]
        public bool UseNativeFeatures { get; set; }
        #endregion

        /// <summary>
        /// Builds the markup of the PIN change dialog.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The open button is disabled while the dialog is shown, so it cannot open the dialog
            // a second time.
            if (!IsOpenButtonHidden)
            {
                builder.OpenComponent<P11Button>(0);
                builder.AddComponentParameter(1, "IsDisabled", Visible);
                builder.AddComponentParameter(2, "Text", _appState.T("Change PIN"));
                builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    // Only the local Visible is set here and VisibleChanged is not raised, so a
                    // parent binding Visible hears of the change only when the dialog closes.
                    Visible = true;
                    StateHasChanged();
                }));
                builder.CloseComponent();
            }

            if (Visible)
            {
                builder.OpenElement(4, "h5");
                builder.AddAttribute(5, "class", "modal-title");
                builder.AddContent(6, _appState.T("Change PIN"));
                builder.CloseElement();

                builder.OpenElement(7, "p");
                builder.AddContent(8, _appState.T("To enable PIN verification, you must always log out of the application and the storage mode must only be set to Local."));
                builder.CloseElement();

                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "alert alert-danger small");
                    builder.AddAttribute(11, "role", "alert");
                    builder.AddAttribute(12, "style", "border: 2px solid red; padding: 10px; margin-top: 5px;");
                    builder.OpenElement(13, "p");
                    builder.AddContent(14, _errorMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "mt-2");

                builder.OpenComponent<P11Input<string>>(17);
                builder.AddComponentParameter(18, "Label", _appState.T("Account"));
                builder.AddComponentParameter(19, "Type", "text");
                // Each input writes straight into Model through its ValueChanged callback, so a
                // Model supplied by the parent sees typed values at once.
                builder.AddComponentParameter(20, "Value", Model.Account);
                builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Account = value));
                builder.CloseComponent();

                builder.OpenComponent<P11Input<string>>(23);
                builder.AddComponentParameter(24, "Label", _appState.T("Current Password"));
                builder.AddComponentParameter(25, "Type", "password");
                builder.AddComponentParameter(26, "Value", Model.Password);
                builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
                builder.CloseComponent();

                builder.OpenComponent<P11Input<string>>(29);
                builder.AddComponentParameter(30, "Label", _appState.T("New PIN"));
                // With the reset box ticked the PIN cannot be typed, and whatever the field still
                // holds is ignored on save.
                builder.AddComponentParameter(31, "IsDisabled", resetPin);
                builder.AddComponentParameter(32, "Type", "password");
                builder.AddComponentParameter(33, "Value", Model.NewPassword);
                builder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewPassword = value));
                builder.CloseComponent();

                builder.OpenComponent<P11Checkbox<bool>>(36);
                builder.AddComponentParameter(37, "Label", _appState.T("PIN reset"));
                builder.AddComponentParameter(38, "Description", _appState.T("(in case there are problems with registration/login)"));
                builder.AddComponentParameter(39, "Value", resetPin);
                builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => resetPin = value));
                builder.CloseComponent();

                builder.CloseElement();

                builder.OpenComponent<P11Button>(41);
                builder.AddComponentParameter(42, "Text", _appState.T("Save"));
                builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangePin));
                builder.AddComponentParameter(44, "IsLoading", isLoading);
                builder.AddComponentParameter(45, "ButtonVariant", ButtonVariant.Primary);
                builder.CloseComponent();

                builder.OpenComponent<P11Button>(46);
                builder.AddComponentParameter(47, "Text", _appState.T("Cancel"));
                builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
                builder.AddComponentParameter(49, "ButtonVariant", ButtonVariant.Secondary);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Resets the internal state of the component.
        /// </summary>
        private void ResetInternalState()
        {
            // Clears the three inputs and the error but leaves NewPasswordRepeat and resetPin as
            // they are. Model is changed in place, so a Model supplied by the parent is cleared
            // too.
            Model.Account = string.Empty;
            Model.Password = string.Empty;
            Model.NewPassword = string.Empty;
            _errorMessage = string.Empty;
            StateHasChanged();
        }

        /// <summary>
        /// Handles the PIN change process, including validation and API call.
        /// </summary>
        private async Task HandleChangePin()
        {
            try
            {
                _errorMessage = null;
                isLoading = true;
                // The short delay yields so the renderer can draw the cleared error and the
                // loading button before the lookup starts.
                await Task.Delay(20);
                StateHasChanged();

                // Only account and current password are required; a blank new PIN is allowed and
                // handled as a reset below. The new PIN fields are cleared on this path. isLoading
                // is reset after StateHasChanged, which works because the event callback
                // re-renders the component once the handler returns.
                if (string.IsNullOrEmpty(Model.Account) || string.IsNullOrEmpty(Model.Password))
                {
                    _errorMessage = _appState.T("Please fill in all fields.");
                    Model.NewPassword = string.Empty;
                    Model.NewPasswordRepeat = string.Empty;
                    StateHasChanged();
                    isLoading = false;
                    return;
                }

                // An empty or whitespace-only new PIN also turns this save into a PIN reset; a
                // ticked "PIN reset" stays a reset whatever the locked PIN field still holds.
                resetPin = resetPin || string.IsNullOrWhiteSpace(Model.NewPassword);

                // Exists User
                Dictionary<string, string> sqlparameter = new();
                // The account and password are passed to the lookup as hashes, in the form the
                // sign-in stored them in the device's user row (CredentialHash).
                sqlparameter.Add("@Case_", "ExistsEmailHashPasswordHash>>AuthUsers");
                sqlparameter.Add("@EmailHash", CredentialHash.Account(Model.Account));
                sqlparameter.Add("@PasswordHash", CredentialHash.Password(Model.Password));
                sqlparameter.Add("cmd_nomssql", "no_cloud_query");

                // The user counts as found only when a result comes back with no out_err and
                // out_value_bool is true. A missing result, an error and a false answer all end in
                // the same "does not exist locally" message.
                var resultUser = await _dam.Scalar(sqlparameter);

                if (resultUser is not null && string.IsNullOrEmpty(resultUser.out_err))
                {
                    if (resultUser.out_value_bool is true)
                    {
                        List<PinsModel> list_pin = new();
                        PepperClientInfo peppers = new ();
                        string pinId = string.Empty;

                        // 1.1 Secure up
                        using (ISecurityServer aes = SecurityServerFactory.Create())
                        {
                            // 1.2 Peppers up temp values for pin
                            peppers.ApplicationNamePepper = await aes.DecryptPepperAsync("");
                            peppers.PasHash = await aes.HashCredentialsAsync(Model.Password, Model.Account, peppers.ApplicationNamePepper);
                            peppers.AccountHash = await aes.HashUsernameAsync(Model.Account, peppers.ApplicationNamePepper);
                            // The seed for the per-user PIN key combines the password hash, the
                            // application name and the account hash. The derived key therefore
                            // depends on both the account and the password entered.
                            string dynamicPepper = await aes.GenerateDeterministicPepperAsync($"dynamicpepper: {peppers.PasHash} {Appl.ApplicationName} {peppers.AccountHash}");
                            byte[] pepperPin = await aes.DecryptPepperAsync(dynamicPepper);

                            // 1.3 Get local Pin Cookie
                            var resultPin = await _platform.GetAsync(_globalState.LocalStorage.pin + Appl.ApplicationName);
                            if (resultPin is not null && string.IsNullOrEmpty(resultPin.out_err) && string.IsNullOrEmpty(resultPin.out_value_str) is false)
                            {
                                // 1.4 Get Pin nonce
                                var nonceValues = await CookiePins.GetPinCookieValue(resultPin.out_value_str, peppers);
                                // A "-1" in any tuple item marks a failed read, and pinId then
                                // stays empty.
                                if (nonceValues.Item1 != "-1" && nonceValues.Item2 != "-1" && nonceValues.Item3 != "-1")
                                {
                                    pinId = nonceValues.Item1;
                                }

                                // 1.5 Get PinsModel
                                list_pin = await CookiePins.GetPinPinstatusCookieList(resultPin.out_value_str, peppers);
                                // Entries match by Nonce; while pinId is empty, only an entry
                                // whose Nonce is empty would match, and otherwise a new entry is
                                // appended. FirstOrDefault cannot return null here because Any
                                // already found a match, and only the first of any duplicate
                                // nonces is updated.
                                if (list_pin.Any(x => x.Nonce == pinId))
                                {
                                    PinsModel pinModel = list_pin.Where(x => x.Nonce == pinId).FirstOrDefault();
                                    if (resetPin is true)
                                    {
                                        // A reset keeps the entry but stores an empty Pin.
                                        pinModel.Pin = "";
                                    }
                                    else
                                    {
                                        // The new PIN is encrypted with pepperPin, the key derived
                                        // above from this account and password.
                                        pinModel.Pin = await aes.EncryptBase32SecretAsync(Model.NewPassword, pepperPin);
                                    }
                                }
                                else
                                {
                                    // Each new entry gets a fresh GUID as its Nonce and holds the
                                    // account encrypted with the same per-user key.
                                    list_pin.Add(new PinsModel()
                                    {
                                        EmailHash = await aes.EncryptBase32SecretAsync(Model.Account, pepperPin),
                                        Pin = resetPin is true ? "" : await aes.EncryptBase32SecretAsync(Model.NewPassword, pepperPin),
                                        Nonce = Guid.NewGuid().ToString()
                                    });
                                }
                            }
                            else
                            {
                                list_pin.Add(new PinsModel()
                                {
                                    EmailHash = await aes.EncryptBase32SecretAsync(Model.Account, pepperPin),
                                    Pin = resetPin is true ? "" : await aes.EncryptBase32SecretAsync(Model.NewPassword, pepperPin),
                                    Nonce = Guid.NewGuid().ToString()
                                });
                            }

                            // The list is serialized through the source-generated JsonContext. The
                            // whole text is then encrypted with the application-name pepper, while
                            // each entry's fields stay under the per-user key.
                            var json = JsonSerializer.Serialize(list_pin, JsonContext.Default.ListPinsModel);
                            var jsonEncrypt = await aes.EncryptBase32SecretAsync(json, peppers.ApplicationNamePepper);

                             // The new list replaces the old one under the same key. If SetAsync
                             // fails, the old entry stays and the catch block reports the error.
                             await _platform.SetAsync(_globalState.LocalStorage.pin + Appl.ApplicationName, jsonEncrypt);

                            // 2.25 Notification for active user
                            await _toastService.ShowSuccessAsync(_appState.T("Your PIN has been changed successfully."), _appState.T("Success"), 5000, true, position: ToastPosition.TopCenter);

                        }
                    }
                    else
                    {
                        _errorMessage = _appState.T("User does not exist locally! Please try again.");
                        StateHasChanged();
                        isLoading = false;
                        return;
                    }
                }
                else
                {
                    _errorMessage = _appState.T("User does not exist locally! Please try again.");
                    StateHasChanged();
                    isLoading = false;
                    return;
                }

                // Reached only on success: the form is cleared and the dialog closes.
                // VisibleChanged keeps a two-way binding in step, and OnChangedPassword runs last.
                ResetInternalState();
                isLoading = false;
                Visible = false;
                await VisibleChanged.InvokeAsync(Visible);

                if (OnChangedPassword.HasDelegate)
                {
                    await OnChangedPassword.InvokeAsync();
                }
            }
            catch (Exception e)
            {
                // The dialog stays open with the typed values kept, and the exception text is cut
                // to at most 600 characters. A 1000-character message shows its first 600; a
                // 40-character one is shown whole.
                _errorMessage = _appState.T(Utility.Appl.DefaultErrorText) + " "
                            + e.Message.Substring(0, e.Message.Length > 600 ? 600 : e.Message.Length);
                isLoading = false;
            }
        }

        /// <summary>
        /// Closes the PIN change dialog without saving changes.
        /// </summary>
        private async Task HandleCancel()
        {
            // Same closing sequence as a successful save, but nothing is written to storage and
            // OnChangedPassword is not raised.
            ResetInternalState();
            Visible = false;
            await VisibleChanged.InvokeAsync(Visible);
        }

        /// <summary>
        /// Holds the form values. The default is a fresh instance; a parent passing its own object
        /// sees it edited and cleared in place.
        /// </summary>
        [Parameter]
        public ChangePasswordRequestModel Model { get; set; } = new();

        [Parameter]
        public string ApiEndpoint { set; get; } = "/api/logout";

        [Parameter]
        public string NavigateTo { set; get; } = "/";

        string pin = string.Empty;
    }
}
