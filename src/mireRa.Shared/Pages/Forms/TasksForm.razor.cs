/*
 * Renders the edit form for one task and passes the result to the parent through callbacks.
 * OnParametersSet takes a copy of the item parameter, and every input writes into that copy. Save
 * and Delete pass the copy itself to the parent, while Cancel replaces it with a fresh copy of
 * item before calling back. A picked image is read in the browser at two JPEG sizes and stored on
 * the copy as base64 strings, and the smaller one is shown; a read error is kept and shown under
 * the file input.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI;
using pE.DbApp.Models;
using pE.Services.AppState;
using pE.Utility;

namespace mireRa.Shared.Pages.Forms
{
    /// <summary>
    /// Edits one task: its text and a photo (base64 JPEG with a thumbnail). Works on a copy; the
    /// parent gets the copy through OnClickSave or OnClickDelete.
    /// </summary>
    public class TasksForm : ComponentBase
    {
        /// <summary>
        /// Set by injection before rendering; the null-forgiving uses below depend on that, and its
        /// T supplies the translated captions.
        /// </summary>
        [Inject]
        private IAppStateBase? _appState { get; set; }

        /// <summary>
        /// Only read here: its ID decides whether Delete is shown, and Cancel copies it again.
        /// </summary>
        [Parameter]
        public TasksModel item { get; set; } = new();

        /// <summary>
        /// True while a new task is being added; the other tasks can't be deleted meanwhile.
        /// </summary>
        [Parameter]
        public bool IsNewItem { get; set; }

        /// <summary>
        /// Receives _itemClone, the edited object itself, not item.
        /// </summary>
        [Parameter]
        public EventCallback<TasksModel> OnClickSave { get; set; }

        [Parameter]
        public EventCallback<TasksModel> OnClickDelete { get; set; }

        [Parameter]
        public EventCallback OnClickCancel { get; set; }

        /// <summary>
        /// The item object last copied, compared by reference; it starts null, so the first
        /// OnParametersSet always copies.
        /// </summary>
        private TasksModel? _item;
        private TasksModel _itemClone = new();
        private string? _imageError;

        /// <summary>
        /// A new copy only for another task object: a re-render of the list keeps what was typed.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(_item, item))
            {
                _item = item;
                // Edits change only this copy, so the parent's item keeps its values until the
                // parent acts on a callback.
                _itemClone = (TasksModel)item.Clone();
            }
        }

        /// <summary>
        /// The browser scales the photo to JPEG twice: the photo and a small thumbnail for the list.
        /// </summary>
        private async Task OnImageSelected(InputFileChangeEventArgs e)
        {
            try
            {
                _imageError = null;
                // RequestImageFileAsync scales within the given maximum width and height and keeps
                // the aspect ratio: a 4000×3000 photo becomes 1280×960, and its thumbnail 112×84.
                _itemClone.imgJpeg = await ToBase64(await e.File.RequestImageFileAsync("image/jpeg", 1280, 1280));
                _itemClone.imgJpegThumbnail = await ToBase64(await e.File.RequestImageFileAsync("image/jpeg", 112, 112));
            }
            catch (Exception ex)
            {
                // Any failure, including a file over the 20 MiB read limit in ToBase64, ends up as
                // text under the file input.
                _imageError = _appState!.T(Appl.DefaultErrorText) + " " + ex.Message;
            }
        }

        private static async Task<string> ToBase64(IBrowserFile file)
        {
            using var stream = new MemoryStream();
            // 20 * 1024 * 1024 is 20,971,520 bytes, and reading past that limit throws; base64
            // then adds a third, so a 3,000,000-byte image gives a 4,000,000-character string.
            await file.OpenReadStream(20 * 1024 * 1024).CopyToAsync(stream);
            return Convert.ToBase64String(stream.ToArray());
        }

        /// <summary>
        /// Sequence numbers are fixed constants, including inside the if blocks, so Blazor's diff
        /// can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<P11Input<string>>(0);
            builder.AddComponentParameter(1, "Label", _appState!.T("Task"));
            builder.AddComponentParameter(2, "Value", _itemClone.DisplayName);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _itemClone.DisplayName = value));
            builder.AddComponentParameter(4, "UseFloatingLabel", true);
            builder.CloseComponent();

            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "class", "form-label mt-3");
            builder.AddContent(7, _appState.T("Image"));
            builder.CloseElement();
            builder.OpenComponent<InputFile>(8);
            builder.AddAttribute(9, "class", "form-control");
            builder.AddAttribute(10, "accept", "image/*");
            builder.AddComponentParameter(11, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnImageSelected));
            builder.CloseComponent();

            if (!string.IsNullOrEmpty(_imageError))
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "text-danger small mt-1");
                builder.AddContent(14, _imageError);
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(_itemClone.imgJpegThumbnail))
            {
                builder.OpenElement(15, "img");
                // Builds a data URL of the form data:<type>;base64,<data>, with the type detected
                // from the stored string.
                builder.AddAttribute(16, "src", "data:" + Appl.DetectMimeFromBase64(_itemClone.imgJpegThumbnail) + ";base64," + _itemClone.imgJpegThumbnail);
                builder.AddAttribute(17, "class", "img-thumbnail mt-2");
                builder.AddAttribute(18, "style", "max-height: 112px;");
                builder.AddAttribute(19, "alt", _itemClone.DisplayName);
                builder.CloseElement();
            }

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex flex-wrap gap-2 mt-3");

            builder.OpenComponent<P11Button>(22);
            builder.AddComponentParameter(23, "Text", _appState.T("Save"));
            builder.AddComponentParameter(24, "IconClass", "bi bi-floppy");
            // Disabled while the name is null, empty or only whitespace, so a task can't be saved
            // without text.
            builder.AddComponentParameter(25, "IsDisabled", string.IsNullOrWhiteSpace(_itemClone.DisplayName));
            builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickSave.InvokeAsync(_itemClone)));
            builder.CloseComponent();

            builder.OpenComponent<P11Button>(27);
            builder.AddComponentParameter(28, "Text", _appState.T("Cancel"));
            builder.AddComponentParameter(29, "ButtonVariant", ButtonVariant.Secondary);
            builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // OnParametersSet makes no new copy for the same item object, so the edits are
                // dropped here, before the parent is told.
                _itemClone = (TasksModel)item.Clone();
                return OnClickCancel.InvokeAsync();
            }));
            builder.CloseComponent();

            // ID 0 marks a task that isn't stored yet, so there is nothing to delete.
            if (item.ID != 0)
            {
                builder.OpenComponent<P11Button>(31);
                builder.AddComponentParameter(32, "Text", _appState.T("Delete"));
                builder.AddComponentParameter(33, "IconClass", "bi bi-trash");
                builder.AddComponentParameter(34, "ButtonVariant", ButtonVariant.Danger);
                builder.AddComponentParameter(35, "IsDisabled", IsNewItem);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickDelete.InvokeAsync(_itemClone)));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
