/*
 * Shows a single message box for an error code handed to this Blazor component as a parameter,
 * once, after the component first renders. The code string is matched against MSG_CODES either as
 * a member name (case ignored) or as its integer value. The matched value goes to
 * HandleMsgCodeAsync, which picks a "Warning" or "Error" title and a fixed English text, both
 * passed through _appState.T before _messageBoxService shows them. Any exception in parsing or
 * display is caught and shown as a generic error box, so a bad code never escapes the render
 * cycle.
 */
using Microsoft.AspNetCore.Components;
using pE.Services.AppState;
using pE.Utility;
using nortetix.UI.Services;

namespace pE.Services.Authentication
{
    public partial class AuthenticationError : ComponentBase
    {
        /// <summary>
        /// Supplied by the parent or route. Empty or whitespace means nothing is shown; a string
        /// that is neither a member name nor a defined number is ignored without a dialog.
        /// </summary>
        [Parameter] public string ErrorCode { get; set; } = string.Empty;
        [Inject] private IAppStateBase _appState { get; set; } = default!;
        [Inject] private IToastService _toastService { get; set; } = default!;
        [Inject] private IMessageBoxService _messageBoxService { get; set; } = default!;

        /// <summary>
        /// The message box must appear only once. StateHasChanged below triggers another render,
        /// and so another call here with firstRender false, which skips all the work and keeps the
        /// dialog from repeating.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (firstRender)
                {
                    // Returning here also skips StateHasChanged, so an empty code causes no extra
                    // render.
                    if (string.IsNullOrWhiteSpace(ErrorCode))
                    {
                        return;
                    }

                    // Versuch direkt als Enum-Name (Groß-/Kleinschreibung egal)
                    if (Enum.TryParse<MSG_CODES>(ErrorCode, ignoreCase: true, out var code))
                    {
                        // For example "Locked" or "LOCKED" both resolve to MSG_CODES.locked and
                        // reach the lockout warning.
                        await HandleMsgCodeAsync(code);
                    }
                    else if (int.TryParse(ErrorCode, out var codeInt) && Enum.IsDefined(typeof(MSG_CODES), codeInt))
                    {
                        // The IsDefined check keeps a number without a matching member from being
                        // cast and shown. For example "3" is handled only if some member has the
                        // value 3.
                        await HandleMsgCodeAsync((MSG_CODES)codeInt);
                    }

                    // Runs after the awaited dialog call returns, and also when the code was not
                    // recognised.
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                // Catches failures from parsing, from HandleMsgCodeAsync or from the message box
                // itself. The text is the translated default error text plus the context that
                // ErrorHelper builds from the exception message and this method's name.
                await _messageBoxService.ShowOkAsync(
                    _appState.T("Error"),
                    _appState.T(Appl.DefaultErrorText) + $" {ErrorHelper.GetErrorContext(ex.Message, "OnAfterRenderAsync")}"
                );
            }
        }

        /// <summary>
        /// Maps one code to a title and body. Codes that describe user input or account state
        /// (no_userotp, no_user, locked, verifytotp_failed, deleteotp_failed,
        /// record_exists_no_adding) get "Warning"; the other named cases get "Error". Each branch
        /// awaits ShowOkAsync before breaking, so this method finishes only when that call's task
        /// completes.
        /// </summary>
        private async Task HandleMsgCodeAsync(MSG_CODES value)
        {
            // Every title and text goes through _appState.T, so without app state no dialog is
            // shown at all.
            if (_appState == null)
            {
                return;
            }

            // The English sentence in each case is the value passed to T, so changing its wording
            // changes what T is asked to look up.
            switch (value)
            {
                case MSG_CODES.no_userotp:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("2FA is enabled, but neither the OTP code nor the backup code has been entered.")
                    );
                    break;

                case MSG_CODES.no_user:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("User account and/or password not found.")
                    );
                    break;

                // The attempt count and lockout duration exist only in this text; nothing here
                // enforces them.
                case MSG_CODES.locked:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("After 5 failed login attempts, you will be locked out for approximately 15 minutes. Please try again later.")
                    );
                    break;

                case MSG_CODES.error_no_otp_empty:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Server not providing otp code. If you continue to experience problems, please contact support.")
                    );
                    break;

                case MSG_CODES.error_resetloginattempts:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("An error occurred while resetting the number of failed attempts for otp/2FA. If you have any problems, please contact support.")
                    );
                    break;

                // This text and the deleteotp_failed text repeat the lockout figures used for
                // locked, so all three should change together.
                case MSG_CODES.verifytotp_failed:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("2FA authentication failed. After 5 failed attempts, you will be locked out (lockout duration approx. 15 minutes).")
                    );
                    break;

                case MSG_CODES.error_selectotp:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("An error occurred while attempting to retrieve the OTP code from the database. If you continue to experience problems, please contact support.")
                    );
                    break;

                case MSG_CODES.deleteotp_failed:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("Disabling otp/2FA failed. After 5 failed attempts, you will be locked out (lockout duration approx. 15 minutes).")
                    );
                    break;

                case MSG_CODES.empty_email_passwordhash:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("User account hash and/or password hash are not available!")
                    );
                    break;

                case MSG_CODES.empty_secret:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("A secret key for OTP could not be generated. If problems persist, please contact support.")
                    );
                    break;

                // This case, empty_mssql_result and empty_json all cover a login or database
                // response that could not be used. Only the wording tells them apart.
                case MSG_CODES.mssql_result_wrong_format:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Login return value is in the wrong format. If you encounter further problems, please contact support.")
                    );
                    break;

                case MSG_CODES.empty_mssql_result:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Database returns no results. If problems persist, please contact support.")
                    );
                    break;

                case MSG_CODES.empty_json:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Json data string is empty. If problems persist, please contact support.")
                    );
                    break;

                case MSG_CODES.record_exists_no_adding:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Warning"),
                        _appState.T("The data record already exists.")
                    );
                    break;

                // The two feedback cases and the two store-url cases pair a missing request value
                // with a missing result value, so each pair must stay as separate members.
                case MSG_CODES.no_feedback_value:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Feedback request provides no value.")
                    );
                    break;

                case MSG_CODES.no_feedback_result:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Feedback results provide no value.")
                    );
                    break;

                case MSG_CODES.no_storeurl_value:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Store-Urls request provides no value.")
                    );
                    break;

                case MSG_CODES.no_storeurl_result:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("Store-Urls results provide no value.")
                    );
                    break;

                // Shown when the code no_case arrives as a parameter; it has nothing to do with
                // this switch falling through.
                case MSG_CODES.no_case:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("An exception occurred in a case split that was not handled. If problems persist, please contact support.")
                    );
                    break;

                case MSG_CODES.no_connection:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("There is no connection to the database. If you continue to experience problems, please contact support.")
                    );
                    break;

                case MSG_CODES.no_result:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("A database request returns no results! If you continue to experience problems, please contact support.")
                    );
                    break;

                case MSG_CODES.empty_pollingid:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("The pooling ID is missing from the database! If you are unable to log in via an external provider, please contact support.")
                    );
                    break;

                // This is the last named case; any member added to MSG_CODES without its own case
                // falls through to default.
                case MSG_CODES.no_userid:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("The user ID could not be determined. If you encounter any problems, please contact support.")
                    );
                    break;

                // Covers members without a dedicated case. value.ToString() yields the member
                // name, so a member named foo would show the translated "An error has occurred.
                // Description:" followed by " foo". The name itself is appended untranslated.
                default:
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Error"),
                        _appState.T("An error has occurred. Description:") + " " + value.ToString()
                    );
                    break;
            }
        }
    }
}
