namespace nortetix.UI
{
    /// <summary>
    /// Sets the body line height from 1 to 3 in steps of 0.1 (Bootstrap's --bs-body-line-height;
    /// 1.5 is Bootstrap's default). A Value of 0 counts as the default.
    /// </summary>
    public class P11FontLineheight : P11FontStepBase<double>
    {
        protected override double DefaultNumber => 1.5;
        protected override double Minimum => 1;
        protected override double Maximum => 3;
        protected override double Step => 0.1;
        protected override string IconClass => "bi bi-arrow-down-up";
        protected override double ToNumber(double value) => value == 0 ? DefaultNumber : value;
        protected override double FromNumber(double number) => number;
        protected override string Format(double number) => Css(number);
        protected override void Apply(double number) =>
            ThemeService.SetScopedVariables(":root", new() { { "--bs-body-line-height", Css(number) } });
    }
}
