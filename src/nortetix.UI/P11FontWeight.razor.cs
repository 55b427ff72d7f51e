/*
 * Gives P11FontStepBase a range of 100 to 900 in steps of 100, an icon, and the conversions
 * between FontWeightModel and a number, then writes the chosen number as the body font weight on
 * :root.
 */
using nortetix.UI.Models;

namespace nortetix.UI
{
    /// <summary>
    /// Sets the body font weight from 100 to 900 in steps of 100 (Bootstrap's
    /// --bs-body-font-weight).
    /// </summary>
    public class P11FontWeight : P11FontStepBase<FontWeightModel>
    {
        protected override double DefaultNumber => 400;
        protected override double Minimum => 100;
        protected override double Maximum => 900;
        protected override double Step => 100;
        protected override string IconClass => "bi bi-type-bold";
        /// <summary>
        /// A null model starts at the default of 400.
        /// </summary>
        protected override double ToNumber(FontWeightModel value) => value?.Weight ?? DefaultNumber;
        /// <summary>
        /// The cast drops any fraction, so 450.7 is stored as 450.
        /// </summary>
        protected override FontWeightModel FromNumber(double number) => new() { Weight = (int)number };
        protected override string Format(double number) => Css(number);
        protected override void Apply(double number) =>
            ThemeService.SetScopedVariables(":root", new() { { "--bs-body-font-weight", Css(number) } });
    }
}
