namespace nortetix.UI
{
    /// <summary>
    /// Sets the letter spacing of the page in em, from 0 to 0.5 in steps of 0.05 (through
    /// IThemeService.LetterSpacing).
    /// </summary>
    public class P11FontSpacing : P11FontStepBase<double>
    {
        protected override double DefaultNumber => 0;
        protected override double Minimum => 0;
        protected override double Maximum => 0.5;
        protected override double Step => 0.05;
        protected override string IconClass => "bi bi-arrow-left-right";
        protected override double ToNumber(double value) => value;
        protected override double FromNumber(double number) => number;
        protected override string Format(double number) => Css(number) + " em";
        protected override void Apply(double number) =>
            ThemeService.LetterSpacing = number == 0 ? string.Empty : $"letter-spacing: {Css(number)}em;";
    }
}
