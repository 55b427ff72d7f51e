using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap dropdown whose panel is opened through IsOpen (the toggle in ChildContent sets
    /// it). The panel stays rendered while closed (hidden by Bootstrap), so its controls keep
    /// their state and apply their values from the start. With CloseOnOutsideClick, a click
    /// beside the open panel closes it.
    /// </summary>
    public class P11Dropdown : ComponentBase
    {
        /// <summary>
        /// The toggle (e.g. a P11Button that flips IsOpen).
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Content of the panel.
        /// </summary>
        [Parameter]
        public RenderFragment DropdownContent { get; set; }

        [Parameter]
        public bool IsOpen { get; set; }

        [Parameter]
        public EventCallback<bool> IsOpenChanged { get; set; }

        [Parameter]
        public bool CloseOnOutsideClick { get; set; }

        [Parameter]
        public DropdownAlignment Alignment { get; set; } = DropdownAlignment.Left;

        /// <summary>
        /// Minimum width of the panel in pixels.
        /// </summary>
        [Parameter]
        public int MinWidth { get; set; }

        /// <summary>
        /// Classes of the wrapping div.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        /// <summary>
        /// Inline style added to the panel.
        /// </summary>
        [Parameter]
        public string StylePanel { get; set; }

        private async Task CloseAsync()
        {
            IsOpen = false;
            await IsOpenChanged.InvokeAsync(false);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            string alignmentClass = Alignment switch
            {
                DropdownAlignment.Right => "dropdown-menu-end",
                DropdownAlignment.SM_Left => "dropdown-menu-end dropdown-menu-sm-start",
                DropdownAlignment.SM_Right => "dropdown-menu-start dropdown-menu-sm-end",
                _ => "dropdown-menu-start",
            };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ("dropdown " + CssClass).Trim());
            builder.AddContent(2, ChildContent);

            if (IsOpen && CloseOnOutsideClick)
            {
                // A transparent layer under the panel (z-index 1000) catches clicks beside it.
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "position-fixed top-0 start-0 w-100 h-100");
                builder.AddAttribute(5, "style", "z-index: 999;");
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                builder.CloseElement();
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", $"dropdown-menu {alignmentClass} p-2{(IsOpen ? " show" : "")}");
            // "static" makes Bootstrap place the panel by CSS (no Popper), including the
            // responsive -sm- alignment.
            builder.AddAttribute(9, "data-bs-popper", "static");
            builder.AddAttribute(10, "style", $"min-width: {MinWidth}px; {StylePanel}");
            builder.AddContent(11, DropdownContent);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
