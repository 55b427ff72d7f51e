/*
 * Renders a Bootstrap text field as a div holding a label, the input and an optional help text.
 * The label comes first, or after the input when the label floats. Typing reaches OnInputAsync
 * through a binder that converts the text to TValue; OnInputAsync stores the value and raises
 * ValueChanged. OnParametersSet rebuilds the setup warnings each time, and the render shows them
 * after the field when ShowDevelopmentErrors is on. One id, generated per instance, links the
 * label, the input and the help text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap text input (form-control) with label, optional floating label and description.
    /// Value is bound on every input event, so it is current when OnKeyDown sees Enter.
    /// </summary>
    public class P11Input<TValue> : ComponentBase
    {
        /// <summary>
        /// Made once per instance, so the for, id and aria-describedby links stay the same across
        /// renders.
        /// </summary>
        private readonly string _elementId = Guid.NewGuid().ToString("N");
        /// <summary>
        /// Rebuilt in OnParametersSet; any text in it counts as a configuration error.
        /// </summary>
        protected StringBuilder _configurationErrorMessages = new();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        [Parameter]
        public string Label { get; set; }

        /// <summary>
        /// The input type, e.g. "text" (default) or "password".
        /// </summary>
        [Parameter]
        public string Type { get; set; } = "text";

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public string Description { get; set; }

        /// <summary>
        /// Shows the label inside the field (Bootstrap form-floating).
        /// </summary>
        [Parameter]
        public bool UseFloatingLabel { get; set; }

        [Parameter]
        public bool IsDisabled { get; set; }

        [Parameter]
        public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

        /// <summary>
        /// Classes of the wrapping div.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        protected override void OnParametersSet()
        {
            // Cleared first, so the warning goes away as soon as a Label arrives.
            _configurationErrorMessages.Clear();
            if (string.IsNullOrWhiteSpace(Label))
            {
                _configurationErrorMessages.AppendLine("Accessibility Warning: The input has no 'Label'.");
            }
        }

        private async Task OnInputAsync(TValue value)
        {
            // Input that leaves the value unchanged under TValue's default equality raises no
            // ValueChanged.
            if (EqualityComparer<TValue>.Default.Equals(Value, value)) return;
            // Stored before the callback, so the next render shows the typed value even when the
            // parent does not bind it back.
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Trim removes the spare space: floating with a null CssClass gives "form-floating",
            // and neither option gives an empty class.
            builder.AddAttribute(1, "class", ((UseFloatingLabel ? "form-floating " : "") + CssClass).Trim());

            if (!UseFloatingLabel) BuildLabel(builder, 2, "form-label");

            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "id", _elementId);
            builder.AddAttribute(5, "type", Type);
            builder.AddAttribute(6, "class", "form-control");
            // form-floating needs a placeholder to place the label; the label text serves.
            builder.AddAttribute(7, "placeholder", UseFloatingLabel ? Label ?? " " : null);
            // Blazor leaves the disabled attribute out when the value is false.
            builder.AddAttribute(8, "disabled", IsDisabled);
            // Set only when the help div below is rendered, so the reference never points to an id
            // that is absent.
            builder.AddAttribute(9, "aria-describedby", string.IsNullOrWhiteSpace(Description) ? null : _elementId + "-help");
            builder.AddAttribute(10, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => OnKeyDown.InvokeAsync(e)));
            builder.AddAttribute(11, "value", BindConverter.FormatValue(Value));
            // Together with SetUpdatesAttributeName below, this marks value as the attribute the
            // handler changes, so the renderer keeps the DOM value and Value in step while typing.
            builder.AddAttribute(12, "oninput", EventCallback.Factory.CreateBinder<TValue>(this, OnInputAsync, Value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            if (UseFloatingLabel) BuildLabel(builder, 13, null);

            if (!string.IsNullOrWhiteSpace(Description))
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "id", _elementId + "-help");
                builder.AddAttribute(16, "class", "form-text");
                builder.AddContent(17, Description);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                UiUtilities.BuildDevelopmentErrors(builder, "P11Input", _configurationErrorMessages);
            }
        }

        /// <summary>
        /// Wrapped in a region so its inner sequence numbers start at zero, which lets the label be
        /// emitted at sequence 2 before the input or at 13 after it.
        /// </summary>
        private void BuildLabel(RenderTreeBuilder builder, int sequence, string cssClass)
        {
            // An empty Label renders no label element; OnParametersSet already reports it.
            if (string.IsNullOrWhiteSpace(Label)) return;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", _elementId);
            builder.AddAttribute(2, "class", cssClass);
            builder.AddContent(3, Label);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
