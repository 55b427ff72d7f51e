/*
 * Renders one style element from the injected theme service and re-renders whenever that service
 * raises OnChange. The element holds the current theme CSS, then a :root block with the static
 * defaults followed by the current variables and the letter spacing, then each scoped block. The
 * handler is attached in OnInitialized and detached in Dispose.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using nortetix.UI.Services;

namespace nortetix.UI
{
    public class P11ThemeStyle : ComponentBase, IDisposable
    {
        [Inject]
        private IThemeService ThemeService { get; set; } = null!;

        protected override void OnInitialized()
        {
            ThemeService.OnChange += StateHasChanged;
        }

        public void Dispose()
        {
            ThemeService.OnChange -= StateHasChanged;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "style");

            if (!string.IsNullOrEmpty(ThemeService.GetCurrentThemeCss()))
            {
                builder.AddContent(1, new MarkupString(ThemeService.GetCurrentThemeCss()));
            }

            builder.AddMarkupContent(2, "\r\n    :root {\r\n");

            foreach (var variable in ThemeService.GetStaticDefaults())
            {
                builder.AddContent(3, new MarkupString(variable.Key + ": " + variable.Value + ";"));
            }

            // Current variables are written after the defaults, so for a property named in both,
            // the CSS cascade uses the current value.
            foreach (var variable in ThemeService.GetCurrentVariables())
            {
                builder.AddContent(4, new MarkupString(variable.Key + ": " + variable.Value + ";"));
            }

            builder.AddContent(5, ThemeService.LetterSpacing);
            builder.AddMarkupContent(6, "\r\n    }\r\n\r\n\r\n");

            foreach (var block in ThemeService.GetRenderableScopedBlocks())
            {
                builder.AddContent(7, new MarkupString(block));
            }

            builder.CloseElement();
        }
    }
}
