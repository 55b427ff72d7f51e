/*
 * Builds an account settings panel as a Blazor component from render-tree code. A root method puts
 * action, user info, security and GDPR sections into hover-effect wrappers, and each section is
 * its own render fragment method. Buttons and a select inside those fragments call private
 * handlers. These hide the host through OnChangeVisible, ask for a Yes/No confirmation, and then
 * run a cloud query through the data-access service or a device-store call before logging out
 * through one of two captured AuthenticationLogout components. The storage location held in the
 * app state decides which sections and buttons appear or are enabled.
 */
using nortetix.UI;
using nortetix.UI.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using pE;
using pE.Services;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Services.SqLite;
using pE.Services.SqlClient;
using pE.Utility;
using Microsoft.AspNetCore.Components.Web;

namespace pE.Services.Authentication
{
    /// <summary>
    /// All markup comes from the BuildRenderTree override and its fragment methods, so the sequence
    /// numbers passed to the builder must stay fixed per call site for Blazor's diffing; within
    /// each method here they rise in source order.
    /// </summary>
    public class AuthenticationForm : ComponentBase
    {
        #region Parameter

        [Inject]
        private IGlobalStateBase _globalState { get; set; }
        [Inject]
        private IAppStateBase _appState { get; set; }
        [Inject]
        private IPlatformBase _platform { get; set; }
        [Inject]
        private IDamBase _dam { get; set; }

        [Inject]
        private IServiceProvider ServiceProvider { get; set; }

        [Inject]
        private IMessageBoxService _messageBoxService { get; set; }

        /// <summary>
        /// Raised with false before a confirmation dialog so the host can hide, and with true when
        /// the user declines or a storage change is dropped; it is also forwarded unchanged to
        /// AuthenticationCookies.
        /// </summary>
        [Parameter]
        public EventCallback<bool> OnChangeVisible { get; set; }
        [Parameter]
        public EventCallback OnClickCancel { get; set; }

        /// <summary>
        /// Raised only from the 2FA button, which picks the setup or revoke callback from the
        /// current activation flag; if the chosen callback is unbound, the click does nothing.
        /// </summary>
        [Parameter]
        public EventCallback OnClick2FASetup { get; set; }

        [Parameter]
        public EventCallback OnClick2FARevoke { get; set; }

        [Parameter]
        public string CssClassModalContent { get; set; } = string.Empty;

        /// <summary>
        /// Hidden logout component inside the GDPR content; the delete handlers log out through it,
        /// and when it has not been captured they skip the logout.
        /// </summary>
        private AuthenticationLogout _gdprLogoutComponent;
        /// <summary>
        /// Visible logout button in the action section; the storage-location change and the cookie
        /// component's OnLogout both log out through it.
        /// </summary>
        private AuthenticationLogout _logoutComponent;

        private LocalStorageModel _localStorageModel = new LocalStorageModel();
        bool ChangePasswordVisible = false;
        bool ChangePinVisible = false;
        /// <summary>
        /// Render key of the storage-location select; incrementing it makes Blazor discard the
        /// select and create a new one on the next render.
        /// </summary>
        int _storageLocationSelectKey = 0;

        #endregion

        #region Lifecycle

        private FieldInfo[] _fields;
        protected override void OnInitialized()
        {
            if (cookies == null)
            {
                cookies = new Dictionary<string, string>();
            }
        }

        protected override void OnParametersSet()
        {
           
        }

         private Dictionary<string, string> cookies;
        #endregion

        #region Render

        /// <summary>
        /// Wraps the action, user info, security and GDPR sections in P11HoverEffect components.
        /// The security section appears only when the app state is present and its IdP equals
        /// "tpc". A Close button row follows, except on phones, and raises OnClickCancel through
        /// HandleCancel.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each section is passed as a RenderFragment built from a method group, so it renders
            // in its own builder with its own sequence numbers.
            builder.OpenComponent<P11HoverEffect>(0);
            builder.AddComponentParameter(1, "HoverEffectVariant", HoverEffectVariant.Lift);
            builder.AddAttribute(2, "ChildContent", new RenderFragment(RenderActionSection));
            builder.CloseComponent();
            builder.AddMarkupContent(30, "\r\n\r\n");

            builder.OpenComponent<P11HoverEffect>(31);
            builder.AddComponentParameter(32, "HoverEffectVariant", HoverEffectVariant.Lift);
            builder.AddAttribute(33, "ChildContent", new RenderFragment(RenderUserInfoSection));
            builder.CloseComponent();

            if (_appState != null && _appState.IdP == "tpc")
            {
                builder.OpenComponent<P11HoverEffect>(47);
                builder.AddComponentParameter(48, "HoverEffectVariant", HoverEffectVariant.Lift);
                builder.AddAttribute(49, "ChildContent", new RenderFragment(RenderSecuritySection));
                builder.CloseComponent();
            }

            builder.OpenComponent<P11HoverEffect>(73);
            builder.AddComponentParameter(74, "HoverEffectVariant", HoverEffectVariant.Lift);
            builder.AddAttribute(75, "ChildContent", new RenderFragment(RenderGdprSection));
            builder.CloseComponent();

            if (_appState != null && !_appState.IsPhone)
            {
                builder.OpenElement(127, "div");
                builder.AddAttribute(128, "class", "d-flex w-100 gap-4 mt-4");
                builder.OpenComponent<P11Button>(129);
                builder.AddComponentParameter(130, "Text", _appState.T("Close"));
                builder.AddComponentParameter(131, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
                builder.AddComponentParameter(132, "ButtonVariant", ButtonVariant.Secondary);
                builder.AddComponentParameter(133, "CssClass", "flex-fill");
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Action section: a logout button, the password change (only for the "tpc" IdP value) and
        /// the storage-location select, all stacked in one column.
        /// </summary>
        private void RenderActionSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "fieldset");
            builder.AddAttribute(4, "class", "mb-4 p-3 border rounded-3 bg-light");
            builder.OpenElement(5, "legend");
            builder.AddAttribute(6, "class", "float-none w-auto px-2");
            builder.AddContent(7, _appState.T("Action"));
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n        ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex flex-column gap-4");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex flex-column gap-1");
            builder.OpenElement(13, "h6");
            builder.AddContent(14, _appState.T("Log out of the app"));
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n                ");
            // Captured into _logoutComponent; OnChange_StorageLocation and the cookie component's
            // OnLogout both need this reference to log out.
            builder.OpenComponent<AuthenticationLogout>(16);
            builder.AddComponentParameter(17, "Text", _appState.T("Logout"));
            // Clears one cookie whose name joins three parts in this order: the identity provider
            // from global local storage, the application name and the secure storage ID. For the
            // parts "a", "b" and "c" the name is "abc".
            builder.AddComponentParameter(18, "CookiesToClear", new List<string> { _globalState.LocalStorage.identityProvider + Appl.ApplicationName + _appState.SecureStorageID });
            // A null IsNativeApp counts as false here, as in every GetValueOrDefault call in this
            // class.
            builder.AddComponentParameter(19, "UseNativeFeatures", _appState.IsNativeApp.GetValueOrDefault());
            builder.AddComponentParameter(20, "NavigateTo", "/");
            builder.AddComponentReferenceCapture(21, value => _logoutComponent = (AuthenticationLogout)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Same IdP condition as the security section in BuildRenderTree, so password change
            // and 2FA/PIN appear together.
            if (_appState != null && _appState.IdP == "tpc")
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "d-flex flex-column gap-1");
                builder.OpenElement(24, "h6");
                builder.AddContent(25, _appState.T("User account password"));
                builder.CloseElement();
                builder.AddMarkupContent(26, "\r\n                    ");
                builder.OpenComponent<AuthenticationChangePassword>(27);
                builder.AddComponentParameter(28, "UseNativeFeatures", _appState.IsNativeApp.GetValueOrDefault());
                builder.AddComponentParameter(29, "Visible", ChangePasswordVisible);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The storage location (HelpSettings 3), stored as its number under
            // Appl.StorageLocation; a change logs out (HelpSettings 6). The key renews the select
            // when a change is cancelled, so that it shows the stored location again.
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "d-flex flex-column gap-1");
            builder.OpenElement(136, "h6");
            builder.AddContent(137, _appState.T("Storage location"));
            builder.CloseElement();
            // Value and ValueChanged carry the storage location as an int, and each change is
            // handed to OnChange_StorageLocation.
            builder.OpenComponent<P11Select<string, int>>(138);
            // Example: the key starts at 0; after one declined change it is 1, and Blazor builds a
            // fresh select instead of reusing the old one.
            builder.SetKey(_storageLocationSelectKey);
            builder.AddComponentParameter(139, "AriaLabel", _appState.T("Storage location"));
            // The enum's default value 0 selects the "Cloud and local" option, whose value is the
            // literal "0".
            builder.AddComponentParameter(140, "Value", (int)_appState.StorageLocation);
            builder.AddComponentParameter(141, "ValueChanged", EventCallback.Factory.Create<int>(this, OnChange_StorageLocation));
            builder.AddAttribute(142, "ChildContent", new RenderFragment(options =>
            {
                options.OpenElement(143, "option");
                options.AddAttribute(144, "value", "0");
                options.AddContent(145, _appState.T("Cloud and local"));
                options.CloseElement();
                options.OpenElement(146, "option");
                // Option values come from the enum's own numbers, so the int that ValueChanged
                // returns can be cast straight back to STORAGE_LOCATION.
                options.AddAttribute(147, "value", ((int)STORAGE_LOCATION.LOCAL).ToString());
                options.AddContent(148, _appState.T("Local only"));
                options.CloseElement();
                options.OpenElement(149, "option");
                options.AddAttribute(150, "value", ((int)STORAGE_LOCATION.CLOUD).ToString());
                options.AddContent(151, _appState.T("Cloud only"));
                options.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// User info section: hosts AuthenticationExtend with its cancel button hidden, and on
        /// phones sets PreventPhonePreviewOpen to true.
        /// </summary>
        private void RenderUserInfoSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(34, "fieldset");
            builder.AddAttribute(35, "class", "mb-4 p-3 border rounded-3 bg-light");
            builder.OpenElement(36, "legend");
            builder.AddAttribute(37, "class", "float-none w-auto px-2");
            builder.AddContent(38, _appState.T("User info"));
            builder.CloseElement();
            builder.AddMarkupContent(39, "\r\n\r\n        ");

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "d-flex flex-column gap-4");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "d-flex flex-column gap-1");
            // The section's heading comes from the legend above; AuthenticationExtend supplies
            // everything inside.
            builder.OpenComponent<AuthenticationExtend>(44);
            builder.AddComponentParameter(45, "PreventPhonePreviewOpen", _appState.IsPhone);
            builder.AddComponentParameter(46, "IsCancelButtonHidden", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Chooses fieldsets by storage location: the default value shows both 2FA and PIN, CLOUD
        /// shows only 2FA and LOCAL shows only PIN. Any other value shows neither.
        /// </summary>
        private void RenderSecuritySection(RenderTreeBuilder builder)
        {
            if (_appState.StorageLocation == default || _appState.StorageLocation == STORAGE_LOCATION.CLOUD)
            {
                builder.OpenElement(50, "fieldset");
                builder.AddAttribute(51, "class", "mb-4 p-3 border rounded-3 bg-light");
                builder.OpenElement(52, "legend");
                builder.AddAttribute(53, "class", "float-none w-auto px-2");
                builder.AddContent(54, _appState.T("2FA / Otp"));
                builder.CloseElement();
                builder.AddMarkupContent(55, "\r\n\r\n                \r\n                ");

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "d-flex flex-column gap-1");
                builder.OpenComponent<P11Button>(58);
                // The activation flag is read at click time, while the button label below is fixed
                // at render time; the callback always follows the current flag.
                builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                {
                    if (_appState.Is2FAActivated)
                    {
                        if (OnClick2FARevoke.HasDelegate)
                        {
                            await OnClick2FARevoke.InvokeAsync();
                        }
                    }
                    else if (OnClick2FASetup.HasDelegate)
                    {
                        await OnClick2FASetup.InvokeAsync();
                    }
                }));
                builder.AddComponentParameter(60, "Text", _appState.T(_appState.Is2FAActivated ? "2FA-Revoke" : "2FA-Setup"));
                builder.AddComponentParameter(61, "CssClass", "flex-fill");
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }

            if (_appState.StorageLocation == default || _appState.StorageLocation == STORAGE_LOCATION.LOCAL)
            {
                builder.OpenElement(62, "fieldset");
                builder.AddAttribute(63, "class", "mb-4 p-3 border rounded-3 bg-light");
                builder.OpenElement(64, "legend");
                builder.AddAttribute(65, "class", "float-none w-auto px-2");
                builder.AddContent(66, _appState.T("PIN"));
                builder.CloseElement();
                builder.AddMarkupContent(67, "\r\n\r\n                \r\n                ");

                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "d-flex flex-column gap-1");
                builder.OpenComponent<AuthenticationChangePin>(70);
                builder.AddComponentParameter(71, "UseNativeFeatures", _appState.IsNativeApp.GetValueOrDefault());
                builder.AddComponentParameter(72, "Visible", ChangePinVisible);
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        /// <summary>
        /// GDPR section: an accordion titled with the "Expand GDPR" text, whose body is
        /// RenderGdprContent.
        /// </summary>
        private void RenderGdprSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(76, "fieldset");
            builder.AddAttribute(77, "class", "mb-4 p-3 border rounded-3 bg-light");
            builder.OpenElement(78, "legend");
            builder.AddAttribute(79, "class", "float-none w-auto px-2");
            builder.AddContent(80, _appState.T("GDPR"));
            builder.CloseElement();
            builder.AddMarkupContent(81, "\r\n\r\n\r\n        \r\n        ");

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "d-flex flex-column gap-1");
            // The outer accordion gets only a CssClass; its header background is left at the
            // component's own setting, unlike the danger-styled inner one.
            builder.OpenComponent<P11AccordionNative>(84);
            builder.AddComponentParameter(85, "CssClass", "p-0");
            builder.AddAttribute(86, "Title", new RenderFragment(title =>
            {
                title.OpenElement(87, "span");
                title.AddContent(88, _appState.T("Expand GDPR"));
                title.CloseElement();
            }));
            builder.AddAttribute(89, "ChildContent", new RenderFragment(RenderGdprContent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Holds a danger-styled cookie accordion, four delete buttons and a hidden logout
        /// component. With a device store and the default location 0, all four buttons are enabled.
        /// With CLOUD, only cloud data and cloud/local account are enabled; with LOCAL, only local
        /// data and local account are enabled.
        /// </summary>
        private void RenderGdprContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "d-flex flex-column gap-1");

            builder.OpenComponent<P11AccordionNative>(92);
            builder.AddComponentParameter(93, "HeaderBackgroundVariant", BackgroundVariant.Danger);
            builder.AddAttribute(94, "Title", new RenderFragment(title =>
            {
                title.OpenElement(95, "span");
                title.AddContent(96, _appState.T("Delete Cookies"));
                title.CloseElement();
            }));
            builder.AddAttribute(97, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<AuthenticationCookies>(98);
                // Cookie deletion logs out through the visible action-section logout component,
                // not the hidden GDPR one.
                content.AddComponentParameter(99, "OnLogout", EventCallback.Factory.Create(this, async () =>
                {
                    if (_logoutComponent != null)
                    {
                        await _logoutComponent.TriggerLogoutAsync();
                    }
                }));
                // Forwards the cookie component's visibility changes straight to this component's
                // host callback.
                content.AddComponentParameter(100, "OnChangeVisibleCookies", EventCallback.Factory.Create<bool>(this, OnChangeVisible));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(101, "\r\n                        ");

            builder.OpenComponent<P11Button>(102);
            builder.AddComponentParameter(103, "Text", _appState.T("Delete cloud data"));
            builder.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick_DeleteCloudData));
            // Cloud data and the whole account cannot be deleted when storage is LOCAL. Local data
            // and the local database require a device store and a storage location other than CLOUD.
            builder.AddComponentParameter(105, "IsDisabled", _appState.StorageLocation == STORAGE_LOCATION.LOCAL);
            builder.CloseComponent();
            builder.AddMarkupContent(106, "\r\n                        ");

            builder.OpenComponent<P11Button>(107);
            builder.AddComponentParameter(108, "Text", _appState.T("Delete local data"));
            builder.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick_DeleteLocalData));
            // The local buttons also need a device store; HasDeviceStore asks the service provider
            // again on every render.
            builder.AddComponentParameter(110, "IsDisabled", _appState.StorageLocation == STORAGE_LOCATION.CLOUD || !HasDeviceStore);
            builder.CloseComponent();
            builder.AddMarkupContent(111, "\r\n                        ");

            builder.OpenComponent<P11Button>(112);
            builder.AddComponentParameter(113, "Text", _appState.T("Delete local account"));
            builder.AddComponentParameter(114, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick_DeleteLocalDB));
            builder.AddComponentParameter(115, "IsDisabled", _appState.StorageLocation == STORAGE_LOCATION.CLOUD || !HasDeviceStore);
            builder.CloseComponent();
            builder.AddMarkupContent(116, "\r\n                        ");

            builder.OpenComponent<P11Button>(117);
            builder.AddComponentParameter(118, "Text", _appState.T("Delete cloud/local account"));
            builder.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick_DeleteAccount));
            builder.AddComponentParameter(120, "IsDisabled", _appState.StorageLocation == STORAGE_LOCATION.LOCAL);
            builder.AddComponentParameter(121, "ButtonVariant", ButtonVariant.Danger);
            builder.CloseComponent();

            builder.CloseElement();
            builder.AddMarkupContent(122, "\r\n\r\n                    ");

            // Rendered after the buttons; its reference is set only once this content has
            // rendered, which is why the handlers test it for null.
            builder.OpenComponent<AuthenticationLogout>(123);
            builder.AddComponentParameter(124, "IsButtonHidden", true);
            builder.AddComponentParameter(125, "UseNativeFeatures", _appState.IsNativeApp.GetValueOrDefault());
            builder.AddComponentReferenceCapture(126, value => _gdprLogoutComponent = (AuthenticationLogout)value);
            builder.CloseComponent();
        }

        #endregion

        #region User DB

        /// <summary>
        /// Hides the host, waits, asks for confirmation, and on Yes sends the DeleteCloudData
        /// request. An out_err is shown but does not stop the logout that follows. No or None shows
        /// the host again without deleting anything.
        /// </summary>
        private async Task OnClick_DeleteCloudData()
        {
            await _appState.Log($"START [AuthenticationForm.razor] OnClick_DeleteCloudData", AppLogLevel.Log);
         
            // Each 30 ms delay yields so that the host's hidden state and this re-render can reach
            // the UI before the dialog opens.
            if (OnChangeVisible.HasDelegate)
            {
                await OnChangeVisible.InvokeAsync(false);
                await Task.Delay(30);
                StateHasChanged();
            }

            // This delay and re-render run even when no host callback is bound.
            await Task.Delay(30);
            StateHasChanged();

            // Only Yes, No and None are handled; on Yes the host is not shown again here, since
            // logout follows.
            var Result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"), _appState.T("Do you want to delete your cloud data (cloud account will not be deleted)?"), DialogPurpose.Normal, _appState.T("Yes"), _appState.T("No"));
            switch (Result)
            {
                case MessageBoxResult.Yes:
                    // Named parameters for ExecQuery: "@Case_" names the requested operation and
                    // "@UnixTS" passes the app state's timestamp string.
                    var db_para = new Dictionary<string, string>();
                    db_para.Add("@Case_", "DeleteCloudData");
                    db_para.Add("@UnixTS", _appState.UnixTS);
                    await _appState.Log($"db_para", AppLogLevel.Log, db_para);
                    var result_delete = await _dam.ExecQuery(db_para);
                    await _appState.Log($"result_delete", AppLogLevel.Log, result_delete);
                    // A null result is not treated as an error; only a non-empty out_err opens the
                    // Critical dialog.
                    if (result_delete != null && !string.IsNullOrEmpty(result_delete.out_err))
                    {
                        await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + result_delete.out_err, DialogPurpose.Critical, "Ok");
                    }

                    // The logout runs whatever the request returned, as long as the hidden logout
                    // component has been captured.
                    if (_gdprLogoutComponent != null)
                    {
                        await Task.Delay(30);
                        await _appState.Log($"TriggerLogoutAsync", AppLogLevel.Log);
                        await _gdprLogoutComponent.TriggerLogoutAsync();
                    }
                    break;

                // No and None are handled alike: the host is shown again and nothing is deleted.
                case MessageBoxResult.No:
                case MessageBoxResult.None:
                    if (OnChangeVisible.HasDelegate)
                    {
                        await OnChangeVisible.InvokeAsync(true);
                        await Task.Delay(30);
                        StateHasChanged();
                    }
                    break;
            }

            await _appState.Log($"END [AuthenticationForm.razor] OnClick_DeleteCloudData", AppLogLevel.Log);
         
        }
        #endregion

        /// <summary>
        /// Clears the device store's data after confirmation. On Yes, when the hidden logout
        /// component exists, the stored location is switched to CLOUD in platform storage and in
        /// app state before logout, so the location read after logout is CLOUD. Without that
        /// component, data is cleared but the location and session stay as they are.
        /// </summary>
        private async Task OnClick_DeleteLocalData()
        {
            await _appState.Log($"START [AuthenticationForm.razor] OnClick_DeleteLocalData", AppLogLevel.Log);
          
            // Without a registered ISqLiteBase (the device store: SQLite in a native app,
            // IndexedDB in the browser), this handler only writes its log lines and no dialog
            // appears.
            if (HasDeviceStore)
            {
                // Resolved again after HasDeviceStore, and the null check covers this second
                // lookup as well.
                SqLite.ISqLiteBase? _sqLite = ServiceProvider.GetService<SqLite.ISqLiteBase>();
                if (_sqLite != null)
                {
                    if (OnChangeVisible.HasDelegate)
                    {
                        await OnChangeVisible.InvokeAsync(false);
                        await Task.Delay(30);
                        StateHasChanged();
                    }

                    await Task.Delay(30);
                    StateHasChanged();

                    var Result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"), _appState.T("Do you want to delete your local data (local account will also be deleted)?"), DialogPurpose.Normal, _appState.T("Yes"), _appState.T("No"));
                    switch (Result)
                    {
                        case MessageBoxResult.Yes:
                            // ClearAllData's out_err is shown, but the location switch and logout
                            // below still run.
                            var resultClearAllData = await _sqLite.ClearAllData();
                             await _appState.Log($"resultClearAllData (local)", AppLogLevel.Log, resultClearAllData);
                            if (resultClearAllData != null && !string.IsNullOrEmpty(resultClearAllData.out_err))
                            {
                                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + resultClearAllData.out_err, DialogPurpose.Critical, "Ok");
                            }

                            if (_gdprLogoutComponent != null)
                            {
                                await Task.Delay(30);
                                await _platform.SetAsync(Appl.StorageLocation, ((int)STORAGE_LOCATION.CLOUD).ToString()); // Set it to cloud, because for the user, the local data is also in the cloud if he is using the cloud with offline capability
                                // The platform value is written before app state is updated, so
                                // both hold CLOUD before the logout starts.
                                _appState.UpdateStorageLocation(STORAGE_LOCATION.CLOUD);
                                await Task.Delay(30);
                                await _appState.Log($"TriggerLogoutAsync", AppLogLevel.Log);
                                await _gdprLogoutComponent.TriggerLogoutAsync();
                            }
                            break;

                        case MessageBoxResult.No:
                        case MessageBoxResult.None:
                            if (OnChangeVisible.HasDelegate)
                            {
                                await OnChangeVisible.InvokeAsync(true);
                                await Task.Delay(30);
                                StateHasChanged();
                            }
                            break;
                    }
                }
            }
            await _appState.Log($"END [AuthenticationForm.razor] OnClick_DeleteLocalData", AppLogLevel.Log);
         
        }
        /// <summary>
        /// Deletes the whole device database after confirmation. Logout happens only when the
        /// result reports out_value_bool true. A null result or a false flag shows a warning with
        /// LocalSqLiteDbPath so the file can be removed by hand, and the session stays.
        /// </summary>
        private async Task OnClick_DeleteLocalDB()
        {
            await _appState.Log($"START [AuthenticationForm.razor] OnClick_DeleteLocalDB", AppLogLevel.Log);
           
            if (HasDeviceStore)
            {
                SqLite.ISqLiteBase? _sqLite = ServiceProvider.GetService<SqLite.ISqLiteBase>();
                if (_sqLite != null)
                {
                    if (OnChangeVisible.HasDelegate)
                    {
                        await OnChangeVisible.InvokeAsync(false);
                        await Task.Delay(30);
                        StateHasChanged();
                    }

                    await Task.Delay(30);
                    StateHasChanged();


                    var Result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"), _appState.T("Do you want to delete the local database (all users will be lost and you will be automatically logged out)?"), DialogPurpose.Normal, _appState.T("Yes"), _appState.T("No"));
                    switch (Result)
                    {
                        case MessageBoxResult.Yes:
                            var resultDeleteDB = await _sqLite.DeleteDB();
                            await _appState.Log($"resultDeleteDB (local)", AppLogLevel.Log, resultDeleteDB);
                            if (resultDeleteDB != null && !string.IsNullOrEmpty(resultDeleteDB.out_err))
                            {
                                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + resultDeleteDB.out_err, DialogPurpose.Critical, "Ok");
                            }

                            // Example: an empty out_err with out_value_bool false leads straight
                            // to the path warning; a set out_err with out_value_bool false shows
                            // the error and then the warning.
                            if (resultDeleteDB != null && resultDeleteDB.out_value_bool)
                            {
                                if (_gdprLogoutComponent != null)
                                {
                                    await Task.Delay(30);
                                    await _appState.Log($"TriggerLogoutAsync", AppLogLevel.Log);
                                    await _gdprLogoutComponent.TriggerLogoutAsync();
                                }
                            }
                            else
                            {
                                await _messageBoxService.ShowOkAsync(_appState.T("Warning"), _appState.T("The local database is locked by the operating system and could not be deleted. Delete the database manually in the directory:") + " " + _appState.LocalSqLiteDbPath, DialogPurpose.Critical, "Ok");
                            }
                            break;

                        case MessageBoxResult.No:
                        case MessageBoxResult.None:
                            if (OnChangeVisible.HasDelegate)
                            {
                                await OnChangeVisible.InvokeAsync(true);
                                await Task.Delay(30);
                                StateHasChanged();
                            }
                            break;
                    }
                }
            }
            await _appState.Log($"END [AuthenticationForm.razor] OnClick_DeleteLocalDB", AppLogLevel.Log);
          
        }
        /// <summary>
        /// Deletes the local database (where there is a device store) and then the cloud account, and logs out
        /// afterwards.
        /// </summary>
        private async Task OnClick_DeleteAccount()
        {
            await _appState.Log($"START [AuthenticationForm.razor] OnClick_DeleteAccount", AppLogLevel.Log);
         
            if (OnChangeVisible.HasDelegate)
            {
                await OnChangeVisible.InvokeAsync(false);
                await Task.Delay(30);
                StateHasChanged();
            }

            await Task.Delay(30);
            StateHasChanged();

            // Declining shows the host again and leaves both the device store and the cloud
            // account untouched.
            var Result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"), _appState.T("Would you like to delete your account (cloud account and data as well as local account and data will be deleted)?"), DialogPurpose.Normal, _appState.T("Yes"), _appState.T("No"));
            switch (Result)
            {
                case MessageBoxResult.Yes:
                    string err = string.Empty;
                    // Without a device store the local step is skipped and only the cloud account
                    // request runs.
                    if (HasDeviceStore)
                    {
                        SqLite.ISqLiteBase? _sqLite = ServiceProvider.GetService<SqLite.ISqLiteBase>();
                        if (_sqLite != null)
                        {
                            // A local out_err is shown in its own dialog, and the cloud
                            // DeleteAccount request still follows.
                            var resultDeleteDB = await _sqLite.DeleteDB();
                            await _appState.Log($"resultDeleteDB (local)", AppLogLevel.Log, resultDeleteDB);
                            if (resultDeleteDB != null && !string.IsNullOrEmpty(resultDeleteDB.out_err))
                            {
                                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + resultDeleteDB.out_err, DialogPurpose.Critical, "Ok");
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(err))
                    {
                        // Same parameter shape as DeleteCloudData, with "DeleteAccount" as the
                        // case value.
                        var db_para = new Dictionary<string, string>();
                        db_para.Add("@Case_", "DeleteAccount");
                        db_para.Add("@UnixTS", _appState.UnixTS);
                        await _appState.Log($"db_para", AppLogLevel.Log, db_para);
                        var result_delete = await _dam.ExecQuery(db_para);
                        await _appState.Log($"result_delete (cloud)", AppLogLevel.Log, result_delete);
                        if (result_delete != null && !string.IsNullOrEmpty(result_delete.out_err))
                        {
                            await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + result_delete.out_err, DialogPurpose.Critical, "Ok");
                        }

                        // Logs out through the hidden GDPR component even when the cloud request
                        // reported an error.
                        if (_gdprLogoutComponent != null)
                        {
                            await Task.Delay(30);
                            await _appState.Log($"TriggerLogoutAsync", AppLogLevel.Log);
                            await _gdprLogoutComponent.TriggerLogoutAsync();
                        }
                    }
                    else
                    {
                        await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + err, DialogPurpose.Critical, "Ok");
                    }
                    break;

                case MessageBoxResult.No:
                case MessageBoxResult.None:
                    if (OnChangeVisible.HasDelegate)
                    {
                        await OnChangeVisible.InvokeAsync(true);
                        await Task.Delay(30);
                        StateHasChanged();
                    }
                    break;
            }
            await _appState.Log($"END [AuthenticationForm.razor] OnClick_DeleteAccount", AppLogLevel.Log);
          
        }

        /// <summary>
        /// The device store (ISqLiteBase) is registered: SQLite in a native app, IndexedDB in the
        /// browser.
        /// </summary>
        private bool HasDeviceStore => ServiceProvider.GetService<SqLite.ISqLiteBase>() != null;

        /// <summary>
        /// Stores the chosen storage location and logs out through the visible logout component,
        /// so that the app starts anew with it (HelpSettings 6). No keeps the stored location.
        /// </summary>
        private async Task OnChange_StorageLocation(int value)
        {
            // The select can report the value already stored; returning here avoids a needless
            // dialog and logout. Example: with CLOUD stored, a report of CLOUD's number changes
            // nothing.
            if (value == (int)_appState.StorageLocation)
            {
                return;
            }

            // Unlike the delete handlers, no extra delay or re-render runs when the host callback
            // is unbound.
            if (OnChangeVisible.HasDelegate)
            {
                await OnChangeVisible.InvokeAsync(false);
                await Task.Delay(30);
                StateHasChanged();
            }

            var Result = await _messageBoxService.ShowYesNoAsync(_appState.T("Confirmation"), _appState.T("If the storage location is changed, you will be logged out automatically. Do you want to continue?"), DialogPurpose.Question, _appState.T("Yes"), _appState.T("No"));
            // Needs both Yes and a captured logout component. In any other case, including Yes
            // without the component, the code below resets the select and shows the host again,
            // and the stored location is kept.
            if (Result == MessageBoxResult.Yes && _logoutComponent != null)
            {
                // Persisted first under Appl.StorageLocation as the integer string and then
                // mirrored into app state, so both agree before logout. For example, choosing
                // LOCAL stores ((int)STORAGE_LOCATION.LOCAL).ToString().
                await _platform.SetAsync(Appl.StorageLocation, value.ToString());
                _appState.UpdateStorageLocation((STORAGE_LOCATION)value);
                await _appState.Log($"TriggerLogoutAsync (storage location {value})", AppLogLevel.Log);
                await _logoutComponent.TriggerLogoutAsync();
                return;
            }

            // Example: key 0 becomes 1, so the rebuilt select shows the unchanged stored location
            // instead of the declined choice.
            _storageLocationSelectKey++;
            if (OnChangeVisible.HasDelegate)
            {
                await OnChangeVisible.InvokeAsync(true);
                await Task.Delay(30);
            }
            // Runs whether or not the host callback is bound, so the new key always renders.
            StateHasChanged();
        }

        #region Cancel

        /// <summary>
        /// Close button handler; it does nothing when the parent has not bound OnClickCancel.
        /// </summary>
        private async Task HandleCancel()
        {
            if (OnClickCancel.HasDelegate)
            {
                await OnClickCancel.InvokeAsync();
            }
        }

        #endregion
    }
}
