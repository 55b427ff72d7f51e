using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace nortetix.UI
{
    /// <summary>
    /// A panel with a header row, optional sub-header content and a body that is rendered only
    /// while expanded. A chevron button (left or right of the header, or hidden) toggles it;
    /// IsExpanded is two-way bindable. Unmatched attributes (e.g. style) go to the panel div.
    /// </summary>
    public class P11AccordionPanel : ComponentBase
    {
        private readonly string _bodyId = Guid.NewGuid().ToString("N");

        [Parameter]
        public RenderFragment HeaderContent { get; set; }

        /// <summary>
        /// Shown below the header whether expanded or not.
        /// </summary>
        [Parameter]
        public RenderFragment HeaderSubContent { get; set; }

        [Parameter]
        public string CssClassHeaderSubContent { get; set; }

        /// <summary>
        /// The body, rendered only while expanded.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool IsExpanded { get; set; }

        [Parameter]
        public EventCallback<bool> IsExpandedChanged { get; set; }

        /// <summary>
        /// Raised after the toggle button has expanded the panel.
        /// </summary>
        [Parameter]
        public EventCallback OnAccordionOpened { get; set; }

        [Parameter]
        public IconPosition ToggleButtonPosition { get; set; } = IconPosition.Left;

        [Parameter]
        public bool ToggleButtonHide { get; set; }

        /// <summary>
        /// Typographic class of the toggle's chevron (H3 gives h3); null gives fs-5.
        /// </summary>
        [Parameter]
        public LabelTypography? LabelTypography { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        private async Task ToggleAsync()
        {
            IsExpanded = !IsExpanded;
            await IsExpandedChanged.InvokeAsync(IsExpanded);
            if (IsExpanded)
            {
                await OnAccordionOpened.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "class", "border rounded px-2");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-items-start gap-2");
            if (ToggleButtonPosition == IconPosition.Left) BuildToggle(builder, 5);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "flex-grow-1");
            // Lets long header text wrap instead of widening the row.
            builder.AddAttribute(8, "style", "min-width: 0;");
            builder.AddContent(9, HeaderContent);
            builder.CloseElement();
            if (ToggleButtonPosition == IconPosition.Right) BuildToggle(builder, 10);
            builder.CloseElement();

            if (HeaderSubContent is not null)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", CssClassHeaderSubContent);
                builder.AddContent(13, HeaderSubContent);
                builder.CloseElement();
            }

            if (IsExpanded)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "id", _bodyId);
                builder.AddAttribute(16, "class", "pb-2");
                builder.AddContent(17, ChildContent);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void BuildToggle(RenderTreeBuilder builder, int sequence)
        {
            if (ToggleButtonHide) return;
            string typography = LabelTypography is { } typo ? typo.ToString().ToLowerInvariant() + " mb-0" : "fs-5";
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-link text-reset p-1");
            builder.AddAttribute(3, "aria-expanded", IsExpanded ? "true" : "false");
            builder.AddAttribute(4, "aria-controls", _bodyId);
            builder.AddAttribute(5, "aria-label", IsExpanded ? "Collapse" : "Expand");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAsync));
            builder.OpenElement(7, "i");
            builder.AddAttribute(8, "class", $"bi {(IsExpanded ? "bi-chevron-down" : "bi-chevron-right")} {typography}");
            builder.AddAttribute(9, "aria-hidden", "true");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
