using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// One radio button (input.btn-check with its label.btn) inside a P11ButtonRadio. Unmatched
    /// attributes (e.g. style) go to the label, which is the visible button.
    /// </summary>
    public class P11ButtonRadioOption<TValue> : ComponentBase
    {
        private readonly string _elementId = Guid.NewGuid().ToString("N");

        [CascadingParameter]
        private P11ButtonRadio<TValue> Group { get; set; }

        [Parameter]
        public TValue Value { get; set; }

        /// <summary>
        /// Caption; null or empty shows the icon only (AriaLabel then names the option).
        /// </summary>
        [Parameter]
        public string? Text { get; set; }

        [Parameter]
        public string IconClass { get; set; }

        [Parameter]
        public IconPosition IconPosition { get; set; } = IconPosition.Left;

        /// <summary>
        /// Colour of this option; null takes the group's ButtonVariant.
        /// </summary>
        [Parameter]
        public ButtonVariant? Variant { get; set; }

        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public string AriaLabel { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Group is null)
            {
                UiUtilities.BuildDevelopmentErrors(builder, nameof(P11ButtonRadioOption<TValue>), new("P11ButtonRadioOption must be placed inside a P11ButtonRadio of the same TValue."));
                return;
            }

            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "radio");
            builder.AddAttribute(2, "class", "btn-check");
            builder.AddAttribute(3, "id", _elementId);
            builder.AddAttribute(4, "name", Group.GroupName);
            builder.AddAttribute(5, "autocomplete", "off");
            builder.AddAttribute(6, "aria-label", AriaLabel);
            builder.AddAttribute(7, "checked", Group.IsSelected(Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Group.SelectAsync(Value)));
            builder.CloseElement();

            var cssClass = string.Join(" ", new[] { UiUtilities.GetButtonCssClass(Variant ?? Group.ButtonVariant, asOutline: true), UiUtilities.GetButtonSizeCssClass(Group.ButtonSize), CssClass }
                .Where(c => !string.IsNullOrWhiteSpace(c)));
            bool hasText = !string.IsNullOrEmpty(Text);

            builder.OpenElement(9, "label");
            builder.AddMultipleAttributes(10, AdditionalAttributes);
            builder.AddAttribute(11, "class", cssClass);
            builder.AddAttribute(12, "for", _elementId);
            // Icon-only options show their name as a tooltip.
            builder.AddAttribute(13, "title", hasText ? null : AriaLabel);
            if (IconPosition == IconPosition.Right) builder.AddContent(14, Text);
            if (!string.IsNullOrWhiteSpace(IconClass))
            {
                builder.OpenElement(15, "i");
                // Keeps the icon off the text on its side, unless the icon class brings a margin.
                bool addMargin = hasText && !IconClass.Contains(" me-") && !IconClass.Contains(" ms-");
                builder.AddAttribute(16, "class", IconClass + (!addMargin ? "" : IconPosition == IconPosition.Right ? " ms-1" : " me-1"));
                builder.AddAttribute(17, "aria-hidden", "true");
                builder.CloseElement();
            }
            if (IconPosition == IconPosition.Left) builder.AddContent(18, Text);
            builder.CloseElement();
        }
    }
}
