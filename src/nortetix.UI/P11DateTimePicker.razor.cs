/*
 * Binds a nullable DateTime to an HTML datetime-local input. The value is written to the input in
 * an invariant, minute-precision format. Text from the browser is parsed back the same way; empty
 * or unparsable text gives null, and ValueChanged fires only when the result differs from Value.
 * OnParametersSet rebuilds the accessibility warning on every parameter update, and
 * BuildRenderTree shows it below the input.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap datetime-local input bound to DateTime? (to the minute); clearing the field
    /// gives null. Unmatched attributes (e.g. aria-label) go to the input.
    /// </summary>
    public class P11DateTimePicker : ComponentBase
    {
        /// <summary>
        /// Has no seconds, so a Value of 10:30:45 is shown as "10:30".
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-ddTHH:mm";
        protected StringBuilder _configurationErrorMessages = new();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        [Parameter]
        public DateTime? Value { get; set; }

        [Parameter]
        public EventCallback<DateTime?> ValueChanged { get; set; }

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        protected override void OnParametersSet()
        {
            _configurationErrorMessages.Clear();
            // A null AdditionalAttributes makes both checks null, which is not true, so the
            // warning is added.
            if (AdditionalAttributes?.ContainsKey("aria-label") != true && AdditionalAttributes?.ContainsKey("aria-labelledby") != true)
            {
                _configurationErrorMessages.AppendLine("Accessibility Warning: The picker has no 'aria-label' or 'aria-labelledby' attribute.");
            }
        }

        private async Task OnChangeAsync(ChangeEventArgs e)
        {
            // The browser sends "" for a cleared field, otherwise "yyyy-MM-ddTHH:mm" (":ss" with a
            // small step).
            var text = e.Value?.ToString();
            DateTime? value = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? parsed : null;
            // Re-picking the same minute gives an equal value, so no ValueChanged is raised.
            if (value == Value) return;
            // Stored locally so the next render keeps the new value even when the parent does not
            // bind it back.
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            // Added first so that the type, class, value and onchange below win over captured
            // attributes of the same name.
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "type", "datetime-local");
            builder.AddAttribute(3, "class", "form-control");
            builder.AddAttribute(4, "value", Value?.ToString(DateTimeFormat, CultureInfo.InvariantCulture) ?? string.Empty);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeAsync));
            // Tells Blazor the browser itself changes "value", so the rendered value is compared
            // with the live one and put back when they differ.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                UiUtilities.BuildDevelopmentErrors(builder, nameof(P11DateTimePicker), _configurationErrorMessages);
            }
        }
    }
}
