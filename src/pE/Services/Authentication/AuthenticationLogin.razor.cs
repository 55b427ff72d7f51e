/*
 * Draws the start screen's sign-in form by hand with a RenderTreeBuilder: a title and hint, an
 * error block once a sign-in has failed, account and password inputs, a sign-in button and a
 * device-only button. HandleSignIn checks the two fields, asks
 * AppAuthenticationStateProvider.SignInAsync, and raises OnSignedIn when no error code comes back;
 * a code is stored, the attempt counter raised and the password cleared, so the next render shows
 * the error. HandleUseLocal calls UseLocalAsync and then raises OnSignedIn. The isLoading flag is
 * shared by both handlers and both buttons.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using pE.Services.AppState;
using pE.Utility;

namespace pE.Services.Authentication
{
    /// <summary>
    /// The sign-in step of the start: account and password (the cloud sign-in), or the choice to
    /// keep the data on this device only (storage location LOCAL, no sign-in). A failed sign-in
    /// shows AuthenticationError with its code. OnSignedIn follows either way in.
    /// </summary>
    public class AuthenticationLogin : ComponentBase
    {
        private string _account = string.Empty;
        private string _password = string.Empty;
        /// <summary>
        /// Empty means no error to show; HandleSignIn clears it at the start of each attempt and
        /// sets it on failure.
        /// </summary>
        private string _errorCode = string.Empty;
        /// <summary>Counts failed attempts: a new key shows AuthenticationError (first render only) again.</summary>
        private int _failedAttempts;
        /// <summary>
        /// True while a request runs; HandleSignIn returns at once while it is set, so Enter and a
        /// click cannot start a second sign-in.
        /// </summary>
        private bool isLoading;

        [Inject]
        private IAppStateBase _appState { get; set; } = default!;

        [Inject]
        private AppAuthenticationStateProvider _authenticationState { get; set; } = default!;

        [Parameter]
        public EventCallback OnSignedIn { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each frame keeps its own fixed literal sequence number, which the renderer uses to
            // match frames between renders, so the numbers must not come from a counter or a loop.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container py-4");
            builder.AddAttribute(2, "style", "max-width: 28rem;");

            builder.OpenElement(3, "h4");
            builder.AddContent(4, Appl.ApplicationName);
            builder.CloseElement();
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "text-muted");
            builder.AddContent(7, _appState.T("Sign in to keep your to-dos in the cloud and to share them. An account is created at its first sign-in."));
            builder.CloseElement();

            // Because HandleSignIn clears _errorCode and renders before awaiting the request, this
            // block disappears while the next attempt runs.
            if (!string.IsNullOrEmpty(_errorCode))
            {
                builder.OpenComponent<AuthenticationError>(8);
                builder.SetKey(_failedAttempts);
                builder.AddComponentParameter(9, "ErrorCode", _errorCode);
                builder.CloseComponent();

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "alert alert-danger small");
                builder.AddAttribute(12, "role", "alert");
                builder.AddContent(13, _appState.T("Sign-in failed."));
                builder.CloseElement();
            }

            builder.OpenComponent<P11Input<string>>(14);
            builder.AddComponentParameter(15, "Label", _appState.T("Account"));
            builder.AddComponentParameter(16, "Type", "text");
            builder.AddComponentParameter(17, "Value", _account);
            // The callback is created with this component as receiver, so each change of the input
            // also re-renders the form.
            builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _account = value));
            builder.AddComponentParameter(19, "CssClass", "mb-2");
            builder.CloseComponent();

            builder.OpenComponent<P11Input<string>>(20);
            builder.AddComponentParameter(21, "Label", _appState.T("Password"));
            builder.AddComponentParameter(22, "Type", "password");
            builder.AddComponentParameter(23, "Value", _password);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _password = value));
            builder.AddComponentParameter(25, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, async e =>
            {
                // Enter in the password field signs in like the button; other keys are ignored,
                // and the account field has no key handler.
                if (e.Key == "Enter")
                {
                    await HandleSignIn();
                }
            }));
            builder.AddComponentParameter(26, "CssClass", "mb-3");
            builder.CloseComponent();

            builder.OpenComponent<P11Button>(27);
            builder.AddComponentParameter(28, "Text", _appState.T("Sign in"));
            builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSignIn));
            builder.AddComponentParameter(30, "IsLoading", isLoading);
            builder.AddComponentParameter(31, "ButtonVariant", ButtonVariant.Primary);
            builder.AddComponentParameter(32, "CssClass", "w-100");
            builder.CloseComponent();

            builder.OpenElement(33, "hr");
            builder.CloseElement();

            builder.OpenComponent<P11Button>(34);
            builder.AddComponentParameter(35, "Text", _appState.T("Use on this device only"));
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUseLocal));
            // Disabled while either handler runs, so the device-only choice cannot start during a
            // sign-in.
            builder.AddComponentParameter(37, "IsDisabled", isLoading);
            builder.AddComponentParameter(38, "ButtonVariant", ButtonVariant.Outline);
            builder.AddComponentParameter(39, "CssClass", "w-100");
            builder.CloseComponent();
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-text");
            builder.AddContent(42, _appState.T("Your data stays on this device only: no sign-in, no cloud, no sharing."));
            builder.CloseElement();

            builder.CloseElement();
        }

        private async Task HandleSignIn()
        {
            if (isLoading)
            {
                return;
            }
            // Cleared before the check so an old error goes away; a repeated failure sets the code
            // again under a new key.
            _errorCode = string.Empty;
            string? error;
            // The account needs a non-blank character, the password any character: an account of "
            // " fails here without a request, a password of " " is sent.
            if (string.IsNullOrWhiteSpace(_account) || string.IsNullOrEmpty(_password))
            {
                // nameof yields the code name as text, which is what AuthenticationError receives
                // as ErrorCode.
                error = nameof(MSG_CODES.empty_email_passwordhash);
            }
            else
            {
                isLoading = true;
                // Renders the loading state and the cleared error before the request is awaited.
                StateHasChanged();
                // A null result counts as success; any other string is handled below as an error
                // code.
                error = await _authenticationState.SignInAsync(_account, _password);
                isLoading = false;
            }

            if (error != null)
            {
                _errorCode = error;
                _failedAttempts++;
                // Only the password is cleared after a failure; the account stays for the next
                // try.
                _password = string.Empty;
                return;
            }
            // Reached only after a successful sign-in; the parent decides what comes next.
            await OnSignedIn.InvokeAsync();
        }

        private async Task HandleUseLocal()
        {
            // Needs no account or password; OnSignedIn follows as soon as UseLocalAsync completes.
            isLoading = true;
            await _authenticationState.UseLocalAsync();
            isLoading = false;
            await OnSignedIn.InvokeAsync();
        }
    }
}
