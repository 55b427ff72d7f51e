/*
 * Renders one Bootstrap form-check radio input with its label. The group name, the checked state
 * and the change handling all come from the P11Radio of the same TValue that cascades in, so the
 * group holds the selection and the option only reflects it and hands its Value back through
 * SelectAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// One radio input with its label inside a P11Radio.
    /// </summary>
    public class P11RadioOption<TValue> : ComponentBase
    {
        /// <summary>
        /// Generated once per instance, so the input's id and the label's for attribute stay paired
        /// and stable across re-renders.
        /// </summary>
        private readonly string _elementId = Guid.NewGuid().ToString("N");

        [CascadingParameter]
        private P11Radio<TValue> Group { get; set; }

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public string Text { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a matching group there is no name or selection to bind, so only the error
            // panel is rendered, with no input.
            if (Group is null)
            {
                UiUtilities.BuildDevelopmentErrors(builder, nameof(P11RadioOption<TValue>), new("P11RadioOption must be placed inside a P11Radio of the same TValue."));
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-check");
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "class", "form-check-input");
            builder.AddAttribute(4, "type", "radio");
            builder.AddAttribute(5, "id", _elementId);
            builder.AddAttribute(6, "name", Group.GroupName);
            builder.AddAttribute(7, "checked", Group.IsSelected(Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Group.SelectAsync(Value)));
            builder.CloseElement();
            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "class", "form-check-label");
            builder.AddAttribute(11, "for", _elementId);
            builder.AddContent(12, Text);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
