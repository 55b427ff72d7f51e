using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using nortetix.UI.Services;
using System.Linq.Expressions;

namespace nortetix.UI
{
    /// <summary>
    /// A select of font families (a P11Select) that sets the body font (Bootstrap's
    /// --bs-body-font-family) through IThemeService. Every value it receives or sets is applied;
    /// an empty value applies Bootstrap's default font.
    /// </summary>
    public class P11FontFamily : ComponentBase
    {
        /// <summary>
        /// The generic CSS families offered with ShowSystemFonts.
        /// </summary>
        private static readonly string[] SystemFonts = { "system-ui", "sans-serif", "serif", "monospace" };
        private static readonly Expression<Func<string, string>> FontValue = font => font;
        private string? _appliedValue;

        [Inject]
        private IThemeService ThemeService { get; set; }

        /// <summary>
        /// Font names (or complete font-family lists such as "Arial, sans-serif").
        /// </summary>
        [Parameter]
        public IEnumerable<string> Fonts { get; set; }

        /// <summary>
        /// Also offers the generic families system-ui, sans-serif, serif and monospace.
        /// </summary>
        [Parameter]
        public bool ShowSystemFonts { get; set; }

        [Parameter]
        public string PlaceholderText { get; set; }

        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        protected override void OnParametersSet() => ApplyIfChanged(Value);

        private void ApplyIfChanged(string? font)
        {
            font ??= string.Empty;
            if (_appliedValue == font) return;
            _appliedValue = font;
            // A single family name is quoted and falls back to Bootstrap's font; lists and generic
            // families are used as they are.
            string css = font.Length == 0 ? "var(--bs-font-sans-serif)"
                : font.Contains(',') || SystemFonts.Contains(font) ? font
                : $"\"{font.Trim('"')}\", var(--bs-font-sans-serif)";
            ThemeService.SetScopedVariables(":root", new() { { "--bs-body-font-family", css } });
        }

        private async Task OnChangedAsync(string font)
        {
            Value = font;
            ApplyIfChanged(font);
            await ValueChanged.InvokeAsync(font);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var fonts = (Fonts ?? Enumerable.Empty<string>()).Concat(ShowSystemFonts ? SystemFonts : Enumerable.Empty<string>()).Distinct().ToList();

            builder.OpenComponent<P11Select<string, string>>(0);
            builder.AddComponentParameter(1, "Items", fonts);
            builder.AddComponentParameter(2, "ItemValueExpression", FontValue);
            builder.AddComponentParameter(3, "PlaceholderText", PlaceholderText);
            builder.AddComponentParameter(4, "AriaLabel", PlaceholderText);
            builder.AddComponentParameter(5, "CssClass", CssClass);
            builder.AddComponentParameter(6, "Value", Value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, OnChangedAsync));
            builder.CloseComponent();
        }
    }
}
