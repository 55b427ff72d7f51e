using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// Wraps content in a div whose direct children get a hover effect (nortetix-hover-* in
    /// nortetix.css), so a wrapped card keeps its own margins and corners.
    /// </summary>
    public class P11HoverEffect : ComponentBase
    {
        [Parameter]
        public HoverEffectVariant HoverEffectVariant { get; set; } = HoverEffectVariant.Lift;

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "nortetix-hover-" + HoverEffectVariant.ToString().ToLowerInvariant());
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
