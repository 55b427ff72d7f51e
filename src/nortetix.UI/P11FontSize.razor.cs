using Microsoft.AspNetCore.Components;
using nortetix.UI.Models;

namespace nortetix.UI
{
    /// <summary>
    /// Scales the root font size (and so every rem based size) in steps of OffsetFontSize, from 50
    /// to 200 percent; applied as --nortetix-font-scale (see nortetix.css).
    /// </summary>
    public class P11FontSize : P11FontStepBase<FontSizeModel>
    {
        /// <summary>
        /// Step of the factor per click (0.1 = 10 percent).
        /// </summary>
        [Parameter]
        public double OffsetFontSize { get; set; } = 0.1;

        protected override double DefaultNumber => 1;
        protected override double Minimum => 0.5;
        protected override double Maximum => 2;
        protected override double Step => OffsetFontSize;
        protected override string IconClass => "bi bi-fonts";
        protected override double ToNumber(FontSizeModel value) => value?.Factor ?? DefaultNumber;
        protected override FontSizeModel FromNumber(double number) => new() { Factor = number };
        protected override string Format(double number) => $"{Math.Round(number * 100)} %";
        protected override void Apply(double number) =>
            ThemeService.SetScopedVariables(":root", new() { { "--nortetix-font-scale", Css(number) } });
    }
}
