using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI.Services;
using System.Globalization;

namespace nortetix.UI
{
    /// <summary>
    /// The shared part of P11FontSize, P11FontWeight, P11FontSpacing and P11FontLineheight: an
    /// input group with the current value and Reduce / Reset / Increase buttons. The value is a
    /// number between Minimum and Maximum; every value the control receives or sets is applied to
    /// the page through IThemeService (a null Value applies the default).
    /// </summary>
    public abstract class P11FontStepBase<TValue> : ComponentBase
    {
        private double? _appliedNumber;

        [Inject]
        protected IThemeService ThemeService { get; set; }

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public Size Size { get; set; } = Size.Small;

        [Parameter]
        public ButtonVariant ButtonVariant { get; set; } = ButtonVariant.Primary;

        [Parameter]
        public string TitleIncrease { get; set; } = "Increase";

        [Parameter]
        public string TitleReduce { get; set; } = "Reduce";

        [Parameter]
        public string TitleReset { get; set; } = "Reset";

        protected abstract double DefaultNumber { get; }
        protected abstract double Minimum { get; }
        protected abstract double Maximum { get; }
        protected abstract double Step { get; }

        /// <summary>
        /// Bootstrap Icons class shown before the value.
        /// </summary>
        protected abstract string IconClass { get; }

        protected abstract double ToNumber(TValue value);
        protected abstract TValue FromNumber(double number);
        protected abstract string Format(double number);

        /// <summary>
        /// Writes the number to the page (CSS variables or letter spacing of IThemeService).
        /// </summary>
        protected abstract void Apply(double number);

        protected static string Css(double number) => number.ToString(CultureInfo.InvariantCulture);

        protected override void OnParametersSet() => ApplyIfChanged(ToNumber(Value));

        private void ApplyIfChanged(double number)
        {
            // Only a new number is written, so re-renders do not make P11ThemeStyle render again.
            if (_appliedNumber == number) return;
            _appliedNumber = number;
            Apply(number);
        }

        private async Task SetAsync(double number)
        {
            number = Math.Round(Math.Clamp(number, Minimum, Maximum), 3);
            if (number == ToNumber(Value)) return;
            Value = FromNumber(number);
            ApplyIfChanged(number);
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            double number = ToNumber(Value);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ("input-group flex-nowrap " + UiUtilities.GetButtonSizeCssClass(Size, "input-group")).Trim());
            builder.AddAttribute(2, "role", "group");

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "input-group-text flex-grow-1");
            builder.AddMarkupContent(5, $"<i class=\"{IconClass} me-2\" aria-hidden=\"true\"></i>");
            builder.AddContent(6, Format(number));
            builder.CloseElement();

            BuildButton(builder, 7, TitleReduce, "bi bi-dash-lg", number <= Minimum, () => SetAsync(number - Step));
            BuildButton(builder, 8, TitleReset, "bi bi-arrow-counterclockwise", number == DefaultNumber, () => SetAsync(DefaultNumber));
            BuildButton(builder, 9, TitleIncrease, "bi bi-plus-lg", number >= Maximum, () => SetAsync(number + Step));
            builder.CloseElement();
        }

        private void BuildButton(RenderTreeBuilder builder, int sequence, string title, string icon, bool disabled, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", UiUtilities.GetButtonCssClass(ButtonVariant));
            builder.AddAttribute(3, "title", title);
            builder.AddAttribute(4, "aria-label", title);
            builder.AddAttribute(5, "disabled", disabled);
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(7, $"<i class=\"{icon}\" aria-hidden=\"true\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
