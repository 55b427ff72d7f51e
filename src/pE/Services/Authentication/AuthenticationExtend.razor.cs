/*
 * Loads the user's profile row on start, keeps an editable copy of alias and thumbnail next to the
 * stored one, and saves both through IDamBase. Comparing the copy with _stored drives the Save
 * button: it is enabled only while something differs, and Cancel copies the stored values back.
 * OnAvatarChange turns a chosen image into a base64 JPEG thumbnail. HandleSave rejects a blank
 * alias and maps the taken-alias code to its own message. On success it makes the saved values the
 * new stored ones.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Models;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Utility;

namespace pE.Services.Authentication
{
    /// <summary>
    /// The profile of the signed-in user: avatar (camera or file, kept as a small JPEG) and the
    /// unique alias under which the sharing list shows the user ("SelectExtend>>AuthUsers",
    /// "SaveExtend>>AuthUsers", to the stores the storage location names).
    /// </summary>
    public class AuthenticationExtend : ComponentBase
    {
        /// <summary>Edge of the stored avatar thumbnail, in pixels.</summary>
        private const int ThumbnailSize = 160;

        /// <summary>
        /// A fresh id per instance keeps each label's for attribute tied to its own file input when
        /// several profiles are on one page.
        /// </summary>
        private readonly string _fileInputId = "avatar-" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Holds the values last read or saved; _alias and _thumbnail are the edited copies
        /// compared with it.
        /// </summary>
        private AuthUsersExtendModel _stored = new();
        private string _alias = string.Empty;
        private string _thumbnail = string.Empty;
        private string? _errorMessage;
        private bool _isPreviewOpen;
        private bool isLoading;

        [Inject]
        private IAppStateBase _appState { get; set; } = default!;

        [Inject]
        private IDamBase _dam { get; set; } = default!;

        [Inject]
        private IToastService _toastService { get; set; } = default!;

        /// <summary>A click on the avatar opens no larger preview (small screens).</summary>
        [Parameter]
        public bool PreventPhonePreviewOpen { get; set; }

        /// <summary>Hides Cancel, which drops the unsaved changes.</summary>
        [Parameter]
        public bool IsCancelButtonHidden { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Reads the row of the current UnixTS. With no row, an empty model carrying only that
            // id stands in, so the form starts blank.
            var result = await _dam.ReadData<AuthUsersExtendModel>(new Dictionary<string, string>
            {
                { "@Case_", "SelectExtend>>AuthUsers" },
                { "@UnixTS", _appState.UnixTS },
            });
            _stored = result.out_list?.FirstOrDefault() ?? new AuthUsersExtendModel { UnixTS = _appState.UnixTS };
            // Copies the stored values into the edit fields. It clears _errorMessage, so the read
            // error has to be set after it, not before.
            ResetInternalState();
            if (!string.IsNullOrEmpty(result.out_err))
            {
                _errorMessage = _appState.T(Appl.DefaultErrorText) + " " + result.out_err;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex align-items-center gap-3");
            builder.OpenElement(2, "img");
            // With no thumbnail the bundled default avatar is shown; otherwise a data URL whose
            // MIME type is read from the base64 text itself.
            builder.AddAttribute(3, "src", string.IsNullOrEmpty(_thumbnail) ? "_content/pE/img/avatar.jpg" : "data:" + Appl.DetectMimeFromBase64(_thumbnail) + ";base64," + _thumbnail);
            builder.AddAttribute(4, "alt", _appState.T("Avatar"));
            builder.AddAttribute(5, "class", "rounded-circle");
            builder.AddAttribute(6, "width", "64");
            builder.AddAttribute(7, "height", "64");
            // Without PreventPhonePreviewOpen, the avatar becomes a toggle for the larger preview
            // drawn below.
            if (!PreventPhonePreviewOpen)
            {
                builder.AddAttribute(8, "role", "button");
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _isPreviewOpen = !_isPreviewOpen));
            }
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "flex-fill");
            builder.OpenElement(12, "label");
            builder.AddAttribute(13, "for", _fileInputId);
            builder.AddAttribute(14, "class", "form-label");
            builder.AddContent(15, _appState.T("Avatar image (camera or file)"));
            builder.CloseElement();
            builder.OpenComponent<InputFile>(16);
            builder.AddComponentParameter(17, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnAvatarChange));
            builder.AddAttribute(18, "id", _fileInputId);
            // accept only filters the picker; the conversion in OnAvatarChange runs on whatever
            // file is chosen.
            builder.AddAttribute(19, "accept", "image/*");
            builder.AddAttribute(20, "class", "form-control");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The preview needs both the toggle and the parameter, so a preview left open is
            // hidden once PreventPhonePreviewOpen turns true.
            if (_isPreviewOpen && !PreventPhonePreviewOpen)
            {
                builder.OpenElement(21, "img");
                builder.AddAttribute(22, "src", string.IsNullOrEmpty(_thumbnail) ? "_content/pE/img/avatar.jpg" : "data:" + Appl.DetectMimeFromBase64(_thumbnail) + ";base64," + _thumbnail);
                builder.AddAttribute(23, "alt", _appState.T("Avatar"));
                builder.AddAttribute(24, "class", "img-thumbnail mt-2");
                builder.AddAttribute(25, "style", "max-width: 240px;");
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(_errorMessage))
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "alert alert-danger small mt-2 mb-0");
                builder.AddAttribute(28, "role", "alert");
                builder.AddContent(29, _errorMessage);
                builder.CloseElement();
            }

            builder.OpenComponent<P11Input<string>>(30);
            builder.AddComponentParameter(31, "Label", _appState.T("Alias"));
            builder.AddComponentParameter(32, "Description", _appState.T("Unique name under which other users find you for sharing."));
            builder.AddComponentParameter(33, "Value", _alias);
            builder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _alias = value));
            builder.AddComponentParameter(35, "CssClass", "mt-2");
            builder.CloseComponent();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "d-flex gap-2 mt-2");
            builder.OpenComponent<P11Button>(38);
            builder.AddComponentParameter(39, "Text", _appState.T("Save"));
            builder.AddComponentParameter(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSave));
            builder.AddComponentParameter(41, "IsLoading", isLoading);
            // Save is disabled while alias and thumbnail both equal the stored ones; a thumbnail
            // change alone enables it.
            builder.AddComponentParameter(42, "IsDisabled", _alias == _stored.Alias && _thumbnail == _stored.AliasImgJpegThumbnail);
            builder.AddComponentParameter(43, "ButtonVariant", ButtonVariant.Primary);
            builder.CloseComponent();
            if (!IsCancelButtonHidden)
            {
                builder.OpenComponent<P11Button>(44);
                builder.AddComponentParameter(45, "Text", _appState.T("Cancel"));
                // Cancel only restores the stored values in the form; nothing is written.
                builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetInternalState));
                builder.AddComponentParameter(47, "ButtonVariant", ButtonVariant.Secondary);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>The chosen image, scaled down by the browser to a JPEG thumbnail.</summary>
        private async Task OnAvatarChange(InputFileChangeEventArgs e)
        {
            // Any failure, from the conversion or from the 1 MiB read limit, is caught and shown,
            // and the previous thumbnail stays.
            try
            {
                _errorMessage = null;
                // The browser scales the image to fit within 160 by 160 pixels, keeping its aspect
                // ratio, and re-encodes it as JPEG.
                var image = await e.File.RequestImageFileAsync("image/jpeg", ThumbnailSize, ThumbnailSize);
                // A converted stream over 1024 * 1024 bytes throws, and the catch turns that into
                // the message.
                using var stream = image.OpenReadStream(1024 * 1024);
                using var memory = new MemoryStream();
                await stream.CopyToAsync(memory);
                // Kept as base64 text, the form that the row and the data URL above use. The new
                // image is written only by Save.
                _thumbnail = Convert.ToBase64String(memory.ToArray());
            }
            catch (Exception ex)
            {
                _errorMessage = _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, nameof(OnAvatarChange));
            }
        }

        private async Task HandleSave()
        {
            _errorMessage = null;
            // A blank or whitespace-only alias stops before any call, so a thumbnail cannot be
            // saved without an alias.
            if (string.IsNullOrWhiteSpace(_alias))
            {
                _errorMessage = _appState.T("Please enter an alias.");
                return;
            }

            isLoading = true;
            StateHasChanged();
            // The alias is sent trimmed, so surrounding spaces are not sent. The thumbnail goes as
            // it is, including "" when none is set.
            var result = await _dam.Save(new Dictionary<string, string>
            {
                { "@Case_", "SaveExtend>>AuthUsers" },
                { "@UnixTS", _appState.UnixTS },
                { "@Alias", _alias.Trim() },
                { "@AliasImgJpegThumbnail", _thumbnail },
            });
            isLoading = false;

            if (!string.IsNullOrEmpty(result.out_err))
            {
                // record_exists_no_adding is read as a taken alias; any other code is appended to
                // the general error text.
                _errorMessage = result.out_err == nameof(MSG_CODES.record_exists_no_adding)
                    ? _appState.T("This alias is already taken. Please choose another one.")
                    : _appState.T(Appl.DefaultErrorText) + " " + result.out_err;
                return;
            }

            // Only after success do the trimmed alias and the thumbnail become the stored values,
            // which disables Save again until the next edit.
            _alias = _alias.Trim();
            _stored = new AuthUsersExtendModel { UnixTS = _appState.UnixTS, Alias = _alias, AliasImgJpegThumbnail = _thumbnail };
            await _toastService.ShowSuccessAsync(_appState.T("Your profile has been saved."), _appState.T("Success"), 5000, true, position: ToastPosition.TopCenter);
        }

        /// <summary>
        /// Also closes the preview and clears the error; it runs on start and on Cancel.
        /// </summary>
        private void ResetInternalState()
        {
            _alias = _stored.Alias;
            _thumbnail = _stored.AliasImgJpegThumbnail;
            _errorMessage = null;
            _isPreviewOpen = false;
        }
    }
}
