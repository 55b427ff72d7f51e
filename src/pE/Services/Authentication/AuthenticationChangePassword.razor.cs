/*
 * Renders an open button and, while Visible, a form for the current and the new password, built by
 * hand in BuildRenderTree. Save checks that all three fields are filled and that the two new ones
 * match, then calls IAuthenticationBase.ChangePasswordAsync. A failure leaves the form open with a
 * message. A success clears the fields, hides the form, shows a toast and then logs out through a
 * hidden AuthenticationLogout child. The typed passwords live only in Model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.ServerShared;
using pE.Utility;

namespace pE.Services.Authentication
{
    /// <summary>
    /// Changes the signed-in user's password through IAuthenticationBase, then logs out, so that
    /// the next sign-in takes the new password (and renews the device's user row that PIN changes
    /// check).
    /// </summary>
    public class AuthenticationChangePassword : ComponentBase
    {
        /// <summary>
        /// A null or empty message hides the alert block.
        /// </summary>
        private string? _errorMessage;
        private bool isLoading;
        private readonly ChangePasswordRequestModel Model = new();

        /// <summary>Logs out after a change; rendered hidden.</summary>
        private AuthenticationLogout _logoutComponent;

        [Inject]
        private IToastService _toastService { get; set; } = default!;

        [Inject]
        private IAppStateBase _appState { get; set; } = default!;

        [Inject]
        private IAuthenticationBase _authentication { get; set; } = default!;

        /// <summary>Shows the form; its open button is disabled meanwhile.</summary>
        [Parameter]
        public bool Visible { get; set; }

        /// <summary>Passed on to the logout that follows a change.</summary>
        [Parameter]
        public bool UseNativeFeatures { get; set; }

        /// <summary>
        /// The sequence numbers are fixed per call site so the renderer can match elements between
        /// renders. The optional blocks keep their own numbers, so a new element needs a number of
        /// its own rather than a shift of the others.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<P11Button>(0);
            builder.AddComponentParameter(1, "IsDisabled", Visible);
            builder.AddComponentParameter(2, "Text", _appState.T("Change password"));
            // The click only opens the form; StateHasChanged renders the form block below at once.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                Visible = true;
                StateHasChanged();
            }));
            builder.CloseComponent();

            if (Visible)
            {
                builder.OpenElement(4, "h5");
                builder.AddAttribute(5, "class", "modal-title mt-2");
                builder.AddContent(6, _appState.T("Change password"));
                builder.CloseElement();

                builder.OpenElement(7, "p");
                builder.AddContent(8, _appState.T("After the change you will be logged out. Sign in again with the new password."));
                builder.CloseElement();

                // Shown only after a failed check or a failed change; each Save attempt clears it
                // first.
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "alert alert-danger small");
                    builder.AddAttribute(11, "role", "alert");
                    builder.OpenElement(12, "p");
                    builder.AddAttribute(13, "class", "mb-0");
                    builder.AddContent(14, _errorMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "mt-2");

                // Each input writes back through ValueChanged into Model, so HandleChangePassword
                // reads what was typed without a form binding.
                builder.OpenComponent<P11Input<string>>(17);
                builder.AddComponentParameter(18, "Label", _appState.T("Current Password"));
                builder.AddComponentParameter(19, "Type", "password");
                builder.AddComponentParameter(20, "Value", Model.Password);
                builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
                builder.CloseComponent();

                builder.OpenComponent<P11Input<string>>(22);
                builder.AddComponentParameter(23, "Label", _appState.T("New Password"));
                builder.AddComponentParameter(24, "Type", "password");
                builder.AddComponentParameter(25, "Value", Model.NewPassword);
                builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewPassword = value));
                builder.CloseComponent();

                builder.OpenComponent<P11Input<string>>(27);
                builder.AddComponentParameter(28, "Label", _appState.T("Repeat new password"));
                builder.AddComponentParameter(29, "Type", "password");
                builder.AddComponentParameter(30, "Value", Model.NewPasswordRepeat);
                builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewPasswordRepeat = value));
                builder.CloseComponent();

                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "d-flex gap-2 mt-2");
                builder.OpenComponent<P11Button>(34);
                builder.AddComponentParameter(35, "Text", _appState.T("Save"));
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangePassword));
                // True only while ChangePasswordAsync is awaited.
                builder.AddComponentParameter(37, "IsLoading", isLoading);
                builder.AddComponentParameter(38, "ButtonVariant", ButtonVariant.Primary);
                builder.CloseComponent();

                builder.OpenComponent<P11Button>(39);
                builder.AddComponentParameter(40, "Text", _appState.T("Cancel"));
                builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
                builder.AddComponentParameter(42, "ButtonVariant", ButtonVariant.Secondary);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Rendered outside the Visible block, so the child and the reference captured below
            // exist whether or not the form is shown.
            builder.OpenComponent<AuthenticationLogout>(43);
            builder.AddComponentParameter(44, "IsButtonHidden", true);
            builder.AddComponentParameter(45, "UseNativeFeatures", UseNativeFeatures);
            // The reference is filled after the first render and stays null until then, which
            // HandleChangePassword checks.
            builder.AddComponentReferenceCapture(46, value => _logoutComponent = (AuthenticationLogout)value);
            builder.CloseComponent();
        }

        private async Task HandleChangePassword()
        {
            _errorMessage = null;
            // Empty fields and unequal new passwords stop here, before any call. The message is
            // drawn by the render that follows the click.
            if (string.IsNullOrEmpty(Model.Password) || string.IsNullOrEmpty(Model.NewPassword) || string.IsNullOrEmpty(Model.NewPasswordRepeat))
            {
                _errorMessage = _appState.T("Please fill in all fields.");
                return;
            }
            if (Model.NewPassword != Model.NewPasswordRepeat)
            {
                _errorMessage = _appState.T("The new passwords do not match.");
                return;
            }

            // StateHasChanged before the await draws the button's loading state while the change
            // runs; the end of the handler triggers the next render.
            isLoading = true;
            StateHasChanged();
            var result = await _authentication.ChangePasswordAsync(Model.Password, Model.NewPassword);
            isLoading = false;

            if (!string.IsNullOrEmpty(result.out_err))
            {
                // "no_user": wrong current password, or nobody signed in (device-only storage).
                _errorMessage = result.out_err == nameof(MSG_CODES.no_user)
                    ? _appState.T("User account and/or password not found.")
                    : _appState.T(Appl.DefaultErrorText) + " " + result.out_err;
                // The fields keep their values, so the user can correct them and retry.
                return;
            }

            // Runs only after a change without error. The toast is shown for 5000 ms at the top
            // centre before the logout starts.
            ResetInternalState();
            Visible = false;
            await _toastService.ShowSuccessAsync(_appState.T("Your password has been changed successfully."), _appState.T("Success"), 5000, true, position: ToastPosition.TopCenter);
            // Logs out only when the hidden child's reference was captured; otherwise the method
            // ends after the toast.
            if (_logoutComponent != null)
            {
                await _logoutComponent.TriggerLogoutAsync();
            }
        }

        /// <summary>
        /// Drops everything typed and closes the form without calling the service.
        /// </summary>
        private void HandleCancel()
        {
            ResetInternalState();
            Visible = false;
        }

        /// <summary>
        /// Also clears the error, so a reopened form starts empty.
        /// </summary>
        private void ResetInternalState()
        {
            Model.Password = string.Empty;
            Model.NewPassword = string.Empty;
            Model.NewPasswordRepeat = string.Empty;
            _errorMessage = null;
        }
    }
}
