using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// A group of Bootstrap radio inputs (form-check); the options are P11RadioOption children.
    /// </summary>
    public class P11Radio<TValue> : P11RadioGroupBase<TValue>
    {
        /// <summary>
        /// The name attribute of the radio inputs; a generated one is used when empty.
        /// </summary>
        [Parameter]
        public string Name { get; set; }

        /// <summary>
        /// Classes of the wrapping div.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        protected internal override string GroupName => string.IsNullOrWhiteSpace(Name) ? base.GroupName : Name;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CssClass);
            builder.AddAttribute(2, "role", "radiogroup");
            BuildOptions(builder, 3, this);
            builder.CloseElement();
        }
    }
}
