using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap button group of radio buttons (btn-check); the options are P11ButtonRadioOption
    /// children. An optional Label is shown above the group and names it.
    /// </summary>
    public class P11ButtonRadio<TValue> : P11RadioGroupBase<TValue>
    {
        private readonly string _labelId = Guid.NewGuid().ToString("N");

        [Parameter]
        public string Label { get; set; }

        /// <summary>
        /// Classes added to the btn-group div.
        /// </summary>
        [Parameter]
        public string CssClassGroup { get; set; }

        /// <summary>
        /// Colour of the options that set no Variant of their own; unchecked options show its
        /// outline form, the checked one is filled.
        /// </summary>
        [Parameter]
        public ButtonVariant ButtonVariant { get; set; } = ButtonVariant.Primary;

        [Parameter]
        public Size ButtonSize { get; set; } = Size.Medium;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrWhiteSpace(Label))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "id", _labelId);
                builder.AddAttribute(2, "class", "form-label mb-1");
                builder.AddContent(3, Label);
                builder.CloseElement();
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", ("btn-group " + CssClassGroup).Trim());
            builder.AddAttribute(6, "role", "group");
            builder.AddAttribute(7, "aria-labelledby", string.IsNullOrWhiteSpace(Label) ? null : _labelId);
            BuildOptions(builder, 8, this);
            builder.CloseElement();
        }
    }
}
