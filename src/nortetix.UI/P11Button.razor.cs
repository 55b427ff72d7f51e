using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap button with optional icon and text; while IsLoading it shows a spinner instead
    /// of the icon and ignores clicks.
    /// </summary>
    public class P11Button : ComponentBase
    {
        protected StringBuilder _configurationErrorMessages = new();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

        /// <summary>
        /// Colour of the button (see UiUtilities.GetButtonCssClass); null gives primary.
        /// </summary>
        [Parameter]
        public ButtonVariant? ButtonVariant { get; set; }

        [Parameter]
        public Size Size { get; set; } = Size.Medium;

        /// <summary>
        /// Classes added after the Bootstrap button classes.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public string Style { get; set; }

        /// <summary>
        /// Bootstrap Icons class (e.g. "bi bi-save"), shown before the text.
        /// </summary>
        [Parameter]
        public string IconClass { get; set; }

        /// <summary>
        /// Accessible name; needed when the button has no Text.
        /// </summary>
        [Parameter]
        public string AriaLabel { get; set; }

        /// <summary>
        /// Tooltip (title attribute).
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool IsDisabled { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        protected override void OnParametersSet()
        {
            _configurationErrorMessages.Clear();
            if (string.IsNullOrWhiteSpace(Text) && string.IsNullOrWhiteSpace(AriaLabel))
            {
                _configurationErrorMessages.AppendLine("Accessibility Warning: The button has neither a 'Text' nor an 'AriaLabel'.");
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var cssClass = string.Join(" ", new[] { UiUtilities.GetButtonCssClass(ButtonVariant), UiUtilities.GetButtonSizeCssClass(Size), CssClass }
                .Where(c => !string.IsNullOrWhiteSpace(c)));

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", cssClass);
            builder.AddAttribute(3, "style", Style);
            builder.AddAttribute(4, "title", Title);
            builder.AddAttribute(5, "aria-label", AriaLabel);
            builder.AddAttribute(6, "aria-busy", IsLoading ? "true" : null);
            // A disabled button raises no click, so IsLoading also blocks double submits.
            builder.AddAttribute(7, "disabled", IsDisabled || IsLoading);
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnClick.InvokeAsync(e)));

            if (IsLoading)
            {
                builder.AddMarkupContent(9, "<span class=\"spinner-border spinner-border-sm\" aria-hidden=\"true\"></span>");
            }
            else if (!string.IsNullOrWhiteSpace(IconClass))
            {
                builder.OpenElement(10, "i");
                builder.AddAttribute(11, "class", IconClass);
                builder.AddAttribute(12, "aria-hidden", "true");
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(Text))
            {
                builder.OpenElement(13, "span");
                // Keeps the text off the icon, unless the icon class brings a margin (me-2).
                bool addMargin = IsLoading || (!string.IsNullOrWhiteSpace(IconClass) && !IconClass.Contains(" me-"));
                builder.AddAttribute(14, "class", addMargin ? "ms-1" : null);
                builder.AddContent(15, Text);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                UiUtilities.BuildDevelopmentErrors(builder, nameof(P11Button), _configurationErrorMessages);
            }
        }
    }
}
