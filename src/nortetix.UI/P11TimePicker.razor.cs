/*
 * Renders a time input with an optional label, description, formatted readout, validation message
 * and a development alert for bad parameters. OnInitialized fixes the field identifier once.
 * OnParametersSet rebuilds the configuration messages and splits the unmatched attributes before
 * each render, so BuildRenderTree can read both. Browser changes reach OnInputChanged, which
 * parses the text and writes through CurrentValue; that setter raises ValueChanged and notifies
 * the EditContext. FormatTimeToString produces the "hh:mm" text used both in the markup and in the
 * error messages.
 */
using System.Diagnostics.CodeAnalysis; // Für RequiresUnreferencedCode
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms; // Für EditContext.FieldIdentifier
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// A custom time picker component for entering time.
    /// </summary>
    [RequiresUnreferencedCode("P11TimePicker may rely on reflection for TimeSpan parsing and formatting, though common operations are often preserved. Ensure necessary TimeSpan methods are not trimmed if AOT compilation is critical.")]
    public class P11TimePicker : ComponentBase
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so each instance gets its own
        /// id. The input, the label's "for" and the "-help" element id are all derived from it.
        /// </summary>
        protected readonly string _elementId = Guid.NewGuid().ToString("N");
        /// <summary>
        /// OnInitialized sets this in both of its branches, so it has a value on every later read.
        /// The HasValue checks therefore depend only on EditContext.
        /// </summary>
        private FieldIdentifier? _fieldIdentifier;
        /// <summary>
        /// OnParametersSet clears and refills this on every parameter update, so messages from
        /// earlier parameters never linger. A non-zero length turns on the alert.
        /// </summary>
        protected StringBuilder _configurationErrorMessages = new StringBuilder();
        /// <summary>
        /// This stays null until the first OnParametersSet, and it is rebuilt as a new dictionary
        /// on each call.
        /// </summary>
        protected Dictionary<string, object> ContainerAttributes;
        protected Dictionary<string, object> InputAttributes;

        /// <summary>
        /// Gets a value indicating whether the component has configuration errors that prevent correct operation.
        /// </summary>
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        // --- Parameter ---
        [Parameter]
        public string? Label { get; set; }

        /// <summary>
        /// The description is rendered in the "-help" div and also decides where aria-describedby
        /// points. It is one of the two texts that trigger the missing-ValidationFor warning.
        /// </summary>
        [Parameter]
        public string? Description { get; set; }

        /// <summary>
        /// This value always sets the input's disabled state, because a caller-supplied "disabled"
        /// is filtered out of InputAttributes.
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// This class goes only on the outer div. A "class" passed as an unmatched attribute is
        /// merged into the input's classes instead.
        /// </summary>
        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display the formatted time as text. Defaults to false.
        /// </summary>
        [Parameter]
        public bool ShowFormattedTime { get; set; } = false;

        /// <summary>
        /// Gets or sets the minimum allowed time.
        /// </summary>
        [Parameter]
        public TimeSpan? MinTime { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowed time.
        /// </summary>
        [Parameter]
        public TimeSpan? MaxTime { get; set; }

        /// <summary>
        /// Gets or sets the step interval for time entry.
        /// </summary>
        [Parameter]
        public TimeSpan? Step { get; set; }

        /// <summary>
        /// The component writes this itself through CurrentValue, so it only stays in sync with the
        /// parent when ValueChanged is bound.
        /// </summary>
        [Parameter]
        public TimeSpan? Value { get; set; }

        [Parameter]
        public EventCallback<TimeSpan?> ValueChanged { get; set; }

        /// <summary>
        /// ExtractAdditionalAttributes splits these between the outer div and the input, and
        /// CalculatedInputCssClass reads "class" from them.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether detailed configuration errors should be displayed. Defaults to true.
        /// </summary>
        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        // --- Form Integration ---
        [CascadingParameter] private EditContext? EditContext { get; set; }

        /// <summary>
        /// This expression is turned into a FieldIdentifier only once, in OnInitialized, so a later
        /// change to it does not move validation to another field. It is also passed as For to the
        /// ValidationMessage.
        /// </summary>
        [Parameter]
        public Expression<Func<TimeSpan?>>? ValidationFor { get; set; }


        /// <summary>
        /// The setter does nothing when the new value equals the current one, so re-entering the
        /// same time raises neither ValueChanged nor a field-change notification.
        /// </summary>
        protected TimeSpan? CurrentValue
        {
            get => Value;
            set
            {
                if (!EqualityComparer<TimeSpan?>.Default.Equals(Value, value))
                {
                    Value = value;
                    // The returned task is discarded, so the setter does not wait for the parent's
                    // handler to finish.
                    _ = ValueChanged.InvokeAsync(Value);
                    if (EditContext != null && _fieldIdentifier.HasValue)
                    {
                        EditContext.NotifyFieldChanged(_fieldIdentifier.Value);
                    }
                }
            }
        }

        /// <summary>
        /// This is read on every render, both here and by CalculatedInputCssClass. It is true only
        /// when the EditContext holds at least one message for the field.
        /// </summary>
        protected bool HasValidationErrors => EditContext != null && _fieldIdentifier.HasValue && EditContext.GetValidationMessages(_fieldIdentifier.Value).Any();

        protected override void OnInitialized()
        {
            if (EditContext != null && ValidationFor != null)
            {
                // For example, ValidationFor = () => model.Start yields an identifier for model
                // and "Start".
                _fieldIdentifier = FieldIdentifier.Create(ValidationFor);
            }
            else
            {
                // With no form or no expression, the identifier points at a fresh object with an
                // empty field name.
                _fieldIdentifier = new FieldIdentifier(new object(), string.Empty);
            }
        }

        /// <summary>
        /// The order matters. Messages are cleared and revalidated before the attribute
        /// dictionaries are rebuilt, and all three finish before the render that follows.
        /// </summary>
        protected override void OnParametersSet()
        {
            _configurationErrorMessages.Clear();
            ValidateConfiguration();
            ExtractAdditionalAttributes();
        }

        /// <summary>
        /// Splits unmatched attributes into two sets: the caller's "id" goes on the outer div, and
        /// every other one but those the component sets itself goes on the input. The class value
        /// is merged into the input's own classes instead of replacing them.
        /// </summary>
        private void ExtractAdditionalAttributes()
        {
            ContainerAttributes = new Dictionary<string, object>();
            InputAttributes = new Dictionary<string, object>();

            if (AdditionalAttributes != null)
            {
                foreach (var attribute in AdditionalAttributes)
                {
                    var key = attribute.Key;
                    var value = attribute.Value;

                    // Only the caller's id goes on the outer div, since the input keeps its own
                    // id; every other attribute goes on the input alone, so none is doubled.
                    if (key.Equals("id", StringComparison.OrdinalIgnoreCase))
                    {
                        // The key keeps the caller's casing.
                        ContainerAttributes[key] = value;
                    }

                    // Diese Attribute werden explizit im Input-Element festgelegt
                    if (!key.Equals("id", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("class", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("disabled", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("value", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("min", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("max", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("step", StringComparison.OrdinalIgnoreCase) &&
                        !key.Equals("type", StringComparison.OrdinalIgnoreCase))
                    {
                        // For example, {id="x", placeholder="p", min="1"} becomes {id="x"} on the
                        // container and {placeholder="p"} on the input. The caller's min is
                        // dropped because BuildRenderTree sets its own.
                        InputAttributes[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// This never returns null: it returns CssClass or an empty string.
        /// </summary>
        protected string CalculatedContainerCssClass
        {
            get
            {
                if (!string.IsNullOrEmpty(CssClass))
                    return CssClass;

                return "";
            }
        }

        /// <summary>
        /// For example, a field with a validation error and an extra class "w-50" yields
        /// "form-control is-invalid w-50".
        /// </summary>
        protected string CalculatedInputCssClass
        {
            get
            {
                StringBuilder classes = new StringBuilder("form-control");
                if (HasValidationErrors)
                {
                    classes.Append(" is-invalid");
                }
                if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out object? value))
                {
                    var additionalClass = value?.ToString();
                    if (!string.IsNullOrWhiteSpace(additionalClass))
                    {
                        classes.Append($" {additionalClass}");
                    }
                }
                return classes.ToString();
            }
        }

        /// <summary>
        /// Blank or whitespace-only input clears the value instead of being treated as a parse
        /// failure.
        /// </summary>
        protected void OnInputChanged(ChangeEventArgs e)
        {
            var inputValue = e.Value?.ToString();
            if (string.IsNullOrWhiteSpace(inputValue))
            {
                CurrentValue = null;
                return;
            }
            // The forms with and without seconds are both tried. For example, "08:15:45" is read
            // by a seconds form as 8 h 15 min 45 s, and "14:30" as 14 h 30 min.
            if (TimeSpan.TryParseExact(inputValue, "HH\\:mm", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan time) ||
                TimeSpan.TryParseExact(inputValue, "HH\\:mm\\:ss", System.Globalization.CultureInfo.InvariantCulture, out time))
            {
                CurrentValue = time;
            }
            else if (TimeSpan.TryParseExact(inputValue, "hh\\:mm", System.Globalization.CultureInfo.InvariantCulture, out time) ||
                     TimeSpan.TryParseExact(inputValue, "hh\\:mm\\:ss", System.Globalization.CultureInfo.InvariantCulture, out time))
            {
                CurrentValue = time;
            }
            else
            {
                // When the text can't be parsed, the failure is written to the console and the
                // value is cleared. That still raises ValueChanged if a time was set before.
                Console.WriteLine($"P11TimePicker: Failed to parse time string '{inputValue}'. Setting value to null.");
                CurrentValue = null;
            }
        }

        /// <summary>
        /// Equal MinTime and MaxTime pass. A Step of exactly 24 h also passes, because 86400
        /// seconds is not greater than 86400. A Step of zero, a negative Step or a Step of 25 h
        /// fails.
        /// </summary>
        private void ValidateConfiguration()
        {
            _configurationErrorMessages.Clear();
            if (MinTime.HasValue && MaxTime.HasValue)
            {
                if (MinTime.Value > MaxTime.Value)
                {
                    _configurationErrorMessages.AppendLine($"P11TimePicker Configuration Error: 'MinTime' ({FormatTimeToString(MinTime)}) must be earlier than or equal to 'MaxTime' ({FormatTimeToString(MaxTime)}).");
                }
            }

            if (Step.HasValue && Step.Value <= TimeSpan.Zero)
            {
                _configurationErrorMessages.AppendLine($"P11TimePicker Configuration Error: 'Step' must be a positive TimeSpan.");
            }

            if (Step.HasValue && Step.Value.TotalSeconds > TimeSpan.FromDays(1).TotalSeconds)
            {
                _configurationErrorMessages.AppendLine($"P11TimePicker Configuration Error: 'Step' value ({FormatTimeToString(Step)}) is too large for a time picker. It should represent an interval within a 24-hour period.");
            }

            // This warning goes into the same buffer as the errors, so it appears in the
            // "Configuration Error" alert. It is only added when a label or description is set.
            if (EditContext != null && ValidationFor == null && ShowDevelopmentErrors)
            {
                if (!string.IsNullOrWhiteSpace(Label) || !string.IsNullOrWhiteSpace(Description))
                {
                    _configurationErrorMessages.AppendLine($"P11TimePicker Configuration Warning: An EditContext is available, but 'ValidationFor' parameter is null. Validation messages will not be displayed for this component unless 'ValidationFor' is provided. Consider adding 'ValidationFor' or setting 'ShowDevelopmentErrors = false' for this instance if validation is not intended.");
                }
            }
        }

        /// <summary>
        /// The format keeps only the hours component and the minutes, dropping days and seconds.
        /// For example, 1.02:05:30 gives "02:05", so a 25 h Step is reported as "01:00". Null gives
        /// an empty string.
        /// </summary>
        [RequiresUnreferencedCode("FormatTimeToString uses TimeSpan.ToString which relies on reflection for some formats. Ensure necessary TimeSpan formatting methods are preserved by the linker if AOT compilation is critical.")]
        private string FormatTimeToString(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue) return string.Empty;
            try
            {
                TimeSpan ts = timeSpan.Value;
                return ts.ToString("hh\\:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each sequence number is fixed for its call site so the renderer can diff successive
        /// renders. The validation div's id uses 41, which appears nowhere else.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Hauptcontainer
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", CalculatedContainerCssClass);
            __builder.AddMultipleAttributes(2, ContainerAttributes);

            if (!string.IsNullOrWhiteSpace(Label))
            {
                __builder.OpenElement(3, "label");
                __builder.AddAttribute(4, "for", _elementId);
                __builder.AddAttribute(5, "class", "form-label");
                __builder.AddContent(6, Label);
                __builder.CloseElement(); // label
            }

            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "d-flex align-items-center");

            __builder.OpenElement(9, "input");
            __builder.AddAttribute(10, "type", "time");
            __builder.AddAttribute(11, "id", _elementId);
            __builder.AddAttribute(12, "class", CalculatedInputCssClass);
            __builder.AddAttribute(13, "value", FormatTimeToString(CurrentValue));
            __builder.AddAttribute(14, "min", FormatTimeToString(MinTime));
            __builder.AddAttribute(15, "max", FormatTimeToString(MaxTime));
            // The HTML time input expects its step in seconds, so a 15-minute Step renders as
            // "900". A null Step leaves the attribute out.
            __builder.AddAttribute(16, "step", Step.HasValue ? Step.Value.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) : null);
            // The value updates on the browser's change event, not on every keystroke.
            __builder.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputChanged));
            // The caller's attributes come after the component's own. Since
            // ExtractAdditionalAttributes filtered out every key set here, none of them overrides
            // those.
            __builder.AddMultipleAttributes(18, InputAttributes);
            // Blazor renders a true boolean as a present attribute and omits it when the value is
            // false.
            __builder.AddAttribute(19, "disabled", Disabled);
            // Only points at the help id when there is a description or an error to describe; with
            // an error but no description the validation message carries the help id.
            __builder.AddAttribute(20, "aria-describedby", string.IsNullOrWhiteSpace(Description) && !HasValidationErrors ? null : _elementId + "-help");
            __builder.CloseElement(); // input

            // Formatted time display
            if (ShowFormattedTime)
            {
                __builder.OpenElement(21, "output");
                __builder.AddAttribute(22, "class", "ms-3 text-nowrap");
                if (CurrentValue.HasValue)
                {
                    __builder.AddContent(23, FormatTimeToString(CurrentValue));
                }
                else
                {
                    // When there is no value, this fixed markup is shown instead of a time.
                    __builder.AddMarkupContent(24, "<span>(keine Zeit)</span>");
                }
                __builder.CloseElement(); // output
            }

            __builder.CloseElement(); // d-flex div

            if (!string.IsNullOrWhiteSpace(Description))
            {
                __builder.OpenElement(25, "div");
                __builder.AddAttribute(26, "id", _elementId + "-help");
                __builder.AddAttribute(27, "class", "form-text");
                __builder.AddContent(28, Description);
                __builder.CloseElement(); // form-text div
            }

            if (HasValidationErrors)
            {
                __builder.OpenElement(29, "div");
                __builder.AddAttribute(30, "class", "invalid-feedback d-block");
                // The error div gets the "-help" id only when there is no description div, so at
                // most one element carries that id.
                __builder.AddAttribute(41, "id", string.IsNullOrWhiteSpace(Description) ? _elementId + "-help" : null);
                __builder.OpenComponent<ValidationMessage<TimeSpan?>>(31);
                __builder.AddComponentParameter(32, "For", ValidationFor);
                __builder.CloseComponent();
                __builder.CloseElement(); // invalid-feedback div
            }

            // Configuration problems are shown only while ShowDevelopmentErrors is on. They never
            // stop the input from rendering.
            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                __builder.OpenElement(33, "div");
                __builder.AddAttribute(34, "class", "alert alert-danger mt-2");
                __builder.AddAttribute(35, "role", "alert");
                __builder.AddMarkupContent(36, "<h5 class=\"alert-heading\">P11TimePicker Configuration Error:</h5>\r\n            ");
                __builder.OpenElement(37, "p");
                // The StringBuilder is rendered through its text, so the line breaks from
                // AppendLine collapse into ordinary whitespace inside the paragraph.
                __builder.AddContent(38, _configurationErrorMessages);
                __builder.CloseElement();
                __builder.AddMarkupContent(39, "\r\n            <hr>\r\n            ");
                __builder.AddMarkupContent(40, @"<p class=""mb-0"">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");
                __builder.CloseElement(); // alert div
            }

            __builder.CloseElement(); // Main div
        }
    }
}
