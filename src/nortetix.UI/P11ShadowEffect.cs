using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// Wraps ChildContent in one div whose class and style are rebuilt from the parameters on every
    /// parameter set.
    /// </summary>
    public class P11ShadowEffect : ComponentBase
    {
        // Parameter specifying which shadow variant to apply to the component's wrapper div.
        [Parameter]
        public ShadowVariant ShadowVariant { get; set; } = ShadowVariant.Medium;

        // Parameter for shadow size.
        [Parameter]
        public Size Size { get; set; } = Size.Medium;

        // Defines the content that will be wrapped and styled with shadow effects, allowing P11ShadowEffect to be used with nested components.
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        // Parameter allowing users to override the default shadow color using a direct CSS color value.
        [Parameter]
        public string ShadowColor { get; set; }

        // Boolean parameter that adds the layer class to the wrapper div.
        [Parameter]
        public bool IsLayer { get; set; } // Default: false

        // Parameter for additional CSS classes.
        [Parameter]
        public string CssClass { get; set; }

        // Parameter for additional HTML attributes (for the wrapper div).
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> AdditionalAttributes { get; set; }

        protected string CalculatedClass { get; set; } = string.Empty;
        protected string CalculatedStyle { get; set; } = string.Empty;

        protected override void OnParametersSet()
        {
            var classList = new List<string> { "nortetix-shadow-wrapper" };

            var variantClass = GetVariantClass(ShadowVariant);
            if (!string.IsNullOrWhiteSpace(variantClass))
            {
                classList.Add(variantClass);
            }

            var sizeClass = GetSizeClass(Size);
            if (!string.IsNullOrWhiteSpace(sizeClass))
            {
                classList.Add(sizeClass);
            }

            if (IsLayer)
            {
                classList.Add("nortetix-shadow-layer");
            }

            if (!string.IsNullOrWhiteSpace(CssClass))
            {
                classList.Add(CssClass.Trim());
            }

            // Example: ShadowVariant.Lifted, Size.Small, IsLayer true and CssClass " x " give
            // "nortetix-shadow-wrapper nortetix-shadow-lifted nortetix-size-small nortetix-shadow-layer x".
            CalculatedClass = string.Join(" ", classList).Trim();

            var styleBuilder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(ShadowColor))
            {
                // The shadow color is passed through a CSS variable
                styleBuilder.Append($"--nortetix-shadow-color: {ShadowColor.Trim()};");
            }

            // A caller's "style" attribute is merged after the shadow color variable and then
            // removed from AdditionalAttributes, so the captured value cannot reach the div a
            // second time through AddMultipleAttributes.
            if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("style", out var styleValue))
            {
                styleBuilder.Append($" {styleValue}");
                // Removing the key changes the caller's dictionary, so on a later parameter pass
                // with the same dictionary the caller's style is only added again if Blazor
                // supplies it anew.
                AdditionalAttributes.Remove("style");
            }
            CalculatedStyle = styleBuilder.ToString().Trim();
        }

        private static string GetVariantClass(ShadowVariant variant)
        {
            // An unlisted variant maps to an empty string, which OnParametersSet skips, so the
            // wrapper carries no variant class.
            return variant switch
            {
                ShadowVariant.Subtle => "nortetix-shadow-subtle",
                ShadowVariant.Medium => "nortetix-shadow-medium",
                ShadowVariant.Lifted => "nortetix-shadow-lifted",
                ShadowVariant.Inset => "nortetix-shadow-inset",
                ShadowVariant.ColorGlow => "nortetix-shadow-color-glow",
                ShadowVariant.TopOnly => "nortetix-shadow-top-only",
                ShadowVariant.BottomOnly => "nortetix-shadow-bottom-only",
                ShadowVariant.Sharp => "nortetix-shadow-sharp",
                ShadowVariant.Ambient => "nortetix-shadow-ambient",
                ShadowVariant.Pulse => "nortetix-shadow-pulse",
                ShadowVariant.DoubleLayer => "nortetix-shadow-double-layer",
                ShadowVariant.ZDepth => "nortetix-shadow-z-depth",
                ShadowVariant.SoftHover => "nortetix-shadow-soft-hover",
                ShadowVariant.Concave => "nortetix-shadow-concave",
                ShadowVariant.FocusRing => "nortetix-shadow-focus-ring",
                ShadowVariant.Neumorphic => "nortetix-shadow-neumorphic",
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Any Size value outside Small, Medium or Large falls back to the medium class, so a size
        /// class is always present.
        /// </summary>
        private static string GetSizeClass(Size size)
        {
            return size switch
            {
                Size.Small => "nortetix-size-small",
                Size.Medium => "nortetix-size-medium",
                Size.Large => "nortetix-size-large",
                _ => "nortetix-size-medium"
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The captured attributes go first so that the class and style written after them take
            // precedence on the div.
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "class", CalculatedClass);
            builder.AddAttribute(3, "style", CalculatedStyle);
            builder.AddContent(4, ChildContent);
            builder.CloseElement();
        }
    }
}
