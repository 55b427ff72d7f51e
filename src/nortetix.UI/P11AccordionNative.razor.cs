using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// A collapsible section built on the native details/summary elements: the browser opens and
    /// closes it, with keyboard support and no script.
    /// </summary>
    public class P11AccordionNative : ComponentBase
    {
        /// <summary>
        /// Content of the always visible header (summary).
        /// </summary>
        [Parameter]
        public RenderFragment Title { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Open on first render; afterwards the user decides.
        /// </summary>
        [Parameter]
        public bool IsInitiallyOpen { get; set; }

        /// <summary>
        /// Surface colour of the header; the text colour is chosen to contrast with it.
        /// </summary>
        [Parameter]
        public BackgroundVariant? HeaderBackgroundVariant { get; set; }

        /// <summary>
        /// Classes added to the details element.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            string headerColours = HeaderBackgroundVariant is BackgroundVariant background
                ? $" bg-{background.ToString().ToLowerInvariant()} text-{UiUtilities.GetContrastingLabelVariant(background, false).ToString().ToLowerInvariant()}"
                : "";

            builder.OpenElement(0, "details");
            builder.AddAttribute(1, "class", ("nortetix-accordion-native border-top " + CssClass).Trim());
            // Blazor writes the attribute only when IsInitiallyOpen changes, so re-renders keep
            // what the user opened or closed.
            builder.AddAttribute(2, "open", IsInitiallyOpen);
            builder.OpenElement(3, "summary");
            builder.AddAttribute(4, "class", "px-3 py-2 fw-semibold" + headerColours);
            builder.AddContent(5, Title);
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "py-2");
            builder.AddContent(8, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
