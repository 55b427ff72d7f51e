using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web; // For standard EventArgs

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap-styled textarea that binds Value on every input event and reports changes to a
    /// cascaded EditContext when ValidationFor is given.
    /// </summary>
    public class P11Textarea<TValue> : ComponentBase
    {
        /// <summary>
        /// A per-instance id ties the label, the textarea and the "-help" description together.
        /// </summary>
        protected string _elementId = Guid.NewGuid().ToString("N");
        protected StringBuilder _configurationErrorMessages = new StringBuilder();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        // Internal calculated properties for CSS classes and attributes
        protected string CalculatedContainerCssClass { get; set; } = string.Empty;
        protected string CalculatedInputCssClass { get; set; } = string.Empty;
        protected Dictionary<string, object> ContainerAttributes { get; set; } = null!;
        protected Dictionary<string, object> InputAttributes { get; set; } = null!;

        // Private fields for EditContext/ValidationFor association
        private FieldIdentifier? _fieldIdentifier;

        // Cascading parameters for integration with EditForm and P11Form
        [CascadingParameter]
        private EditContext EditContext { get; set; } = null!;

        // Parameters for Textarea component
        [Parameter]
        public string Label { get; set; } = null!;

        [Parameter]
        public string Description { get; set; } = null!;

        [Parameter]
        public int Rows { get; set; } = 3; // Default Bootstrap rows for textarea

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> AdditionalAttributes { get; set; } = null!;

        [Parameter]
        public string CssClass { get; set; } = string.Empty;

        [Parameter]
        public bool Disabled { get; set; } = false;

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        // HTML5 Textarea attributes
        [Parameter] public string Placeholder { get; set; } = null!;
        [Parameter] public int? MaxLength { get; set; } = null!;

        [Parameter] public EventCallback<FocusEventArgs> OnFocus { get; set; }
        [Parameter] public EventCallback<FocusEventArgs> OnBlur { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }

        // Parameters for EditContext/ValidationFor association
        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public Expression<Func<TValue>> ValidationFor { get; set; }


        /// <summary>
        /// Gets or sets the current value of the textarea, with support for EditContext notification.
        /// </summary>
        protected TValue CurrentValue
        {
            get => Value;
            // Only a changed value raises ValueChanged and a field notification, so re-setting the
            // same text causes no extra validation pass.
            set
            {
                if (!EqualityComparer<TValue>.Default.Equals(Value, value))
                {
                    Value = value;
                    // The callback is not awaited, so a slow ValueChanged handler does not hold up
                    // the input handler.
                    _ = ValueChanged.InvokeAsync(Value);

                    // Notify EditContext field changed if EditContext and FieldIdentifier are available
                    if (EditContext != null && _fieldIdentifier.HasValue)
                    {
                        EditContext.NotifyFieldChanged(_fieldIdentifier.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the component has validation errors, based on EditContext.
        /// </summary>
        protected bool HasValidationErrors
        {
            get
            {
                // With no identifier, GetValueOrDefault yields a default FieldIdentifier; the "==
                // true" turns a missing EditContext into false.
                return EditContext?.GetValidationMessages(_fieldIdentifier
                    .GetValueOrDefault()).Any() == true;
            }
        }

        /// <summary>
        /// Runs once, so ValidationFor supplied after the first render is not picked up for field
        /// identity.
        /// </summary>
        protected override void OnInitialized()
        {
            // Initialize FieldIdentifier if EditContext and ValidationFor are available
            if (EditContext != null && ValidationFor != null)
            {
                _fieldIdentifier = FieldIdentifier.Create(ValidationFor);
            }
            else
            {
                // If not connected to an EditForm, create a dummy FieldIdentifier for internal use
                 _fieldIdentifier = new FieldIdentifier(new object(), string.Empty);
            }
        }

        protected override void OnParametersSet()
        {
            _configurationErrorMessages.Clear();
            ExtractAdditionalAttributes();
            PerformValidation();
            GenerateCssClasses();
        }

        private void ExtractAdditionalAttributes()
        {
            if (AdditionalAttributes != null)
            {
                // Container attributes - only the caller's id, which the textarea leaves to it;
                // every other attribute goes on the textarea alone, so none is doubled
                ContainerAttributes = AdditionalAttributes
                    .Where(attr => attr.Key.Equals("id", StringComparison.OrdinalIgnoreCase))
                    .ToDictionary(attr => attr.Key, attr => attr.Value);

                // Input element attributes - specific HTML attributes for the textarea itself
                InputAttributes = AdditionalAttributes
                    .Where(attr => !attr.Key.Equals("class", StringComparison.OrdinalIgnoreCase) &&
                            !attr.Key.Equals("id", StringComparison.OrdinalIgnoreCase) && // Excludes 'id' as it's set internally
                            !attr.Key.Equals("rows", StringComparison.OrdinalIgnoreCase) && // Excludes 'rows' as it's a direct Parameter
                            !attr.Key.Equals("placeholder", StringComparison.OrdinalIgnoreCase) && // Excludes 'placeholder' as it's a direct Parameter
                            !attr.Key.Equals("maxlength", StringComparison.OrdinalIgnoreCase) && // Excludes 'maxlength' as it's a direct Parameter
                            !attr.Key.Equals("disabled", StringComparison.OrdinalIgnoreCase) && // Excludes 'disabled' as it's a direct Parameter
                            !attr.Key.Equals("value", StringComparison.OrdinalIgnoreCase) // Excludes 'value' as it's handled by CurrentValue
                    )
                    .ToDictionary(attr => attr.Key, attr => attr.Value);
            }
            else
            {
                ContainerAttributes = null;
                InputAttributes = null;
            }
        }

        private void PerformValidation()
        {
            // Ensure TValue is string or string? for a text area.
            if ((Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue)) != typeof(string))
            {
                _configurationErrorMessages.AppendLine($"P11Textarea Configuration Error: TValue for P11Textarea must be 'string' or 'string?'. Current TValue is '{typeof(TValue).Name}'. Using other types may lead to unexpected behavior or AOT/Trimming issues as parsing relies on 'Convert.ChangeType'.");
            }

            // Warn if EditContext is present but ValidationFor is not set
            if (EditContext != null && ValidationFor == null && ShowDevelopmentErrors)
            {
                // Avoid spamming warning if it's just used as a label/description wrapper without actual form field
                if (!string.IsNullOrWhiteSpace(Label) || !string.IsNullOrWhiteSpace(Description))
                {
                    _configurationErrorMessages.AppendLine("P11Textarea Configuration Warning: An EditContext is available, but 'ValidationFor' parameter is null. Validation messages will not be displayed for this component unless 'ValidationFor' is provided. Consider adding 'ValidationFor' or setting 'ShowDevelopmentErrors = false' for this instance if validation is not intended.");
                }
            }
        }

        private void GenerateCssClasses()
        {
            // Determine the container class for the outer div
            var containerSb = new StringBuilder();

            if (!string.IsNullOrEmpty(CssClass)) // CssClass is separate from AdditionalAttributes for clarity
            {
                containerSb.Append($" {CssClass}");
            }

            CalculatedContainerCssClass = containerSb.ToString().Trim();

            // CSS Classes for textarea element
            var inputSb = new StringBuilder("form-control"); // Base Bootstrap class for textarea

            // Invalid state is computed here during parameter setting, so the is-invalid class
            // follows validation only after the parent re-renders this component.
            if (HasValidationErrors)
            {
                inputSb.Append(" is-invalid");
            }

            if (Disabled)
            {
                inputSb.Append(" disabled");
            }

            CalculatedInputCssClass = inputSb.ToString().Trim();
        }

        protected async Task OnFocusInternal(FocusEventArgs e)
        {
            if (OnFocus.HasDelegate)
            {
                await OnFocus.InvokeAsync(e);
            }
        }

        protected async Task OnBlurInternal(FocusEventArgs e)
        {
            if (OnBlur.HasDelegate)
            {
                await OnBlur.InvokeAsync(e);
            }
        }
        
        /// <summary>
        /// Internal handler for P11Textarea's @onchange.
        /// Although P11Textarea uses oninput for value binding, OnChange might be used for other purposes.
        /// </summary>
        protected async Task OnChangeInternal(ChangeEventArgs e)
        {
            if (OnChange.HasDelegate)
            {
                await OnChange.InvokeAsync(e);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CalculatedContainerCssClass);
            builder.AddMultipleAttributes(2, ContainerAttributes);

            if (!string.IsNullOrWhiteSpace(Label))
            {
                builder.OpenElement(3, "label");
                builder.AddAttribute(4, "for", _elementId);
                builder.AddAttribute(5, "class", "form-label");
                builder.AddContent(6, Label);
                builder.CloseElement();
            }

            builder.OpenElement(7, "textarea");
            builder.AddAttribute(8, "id", _elementId);
            builder.AddAttribute(9, "class", CalculatedInputCssClass);
            builder.AddAttribute(10, "rows", Rows);
            builder.AddAttribute(11, "placeholder", Placeholder);
            // A null MaxLength is passed as a null value, and Blazor leaves a null attribute out
            // of the rendered markup.
            builder.AddAttribute(12, "maxlength", MaxLength);
            builder.AddMultipleAttributes(13, InputAttributes);
            builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeInternal));
            builder.AddAttribute(15, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocusInternal));
            builder.AddAttribute(16, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlurInternal));
            builder.AddAttribute(17, "disabled", Disabled);
            // The reference is set whenever validation errors exist; without a Description the
            // validation message carries the "-help" id.
            builder.AddAttribute(18, "aria-describedby", string.IsNullOrWhiteSpace(Description) && !HasValidationErrors ? null : _elementId + "-help");
            builder.AddAttribute(19, "value", BindConverter.FormatValue(CurrentValue));
            // Binding on oninput updates the value on each keystroke; SetUpdatesAttributeName
            // tells Blazor that this handler keeps "value" in sync.
            builder.AddAttribute(20, "oninput", EventCallback.Factory.CreateBinder<TValue>(this, value => CurrentValue = value, CurrentValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            if (!string.IsNullOrWhiteSpace(Description))
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "id", _elementId + "-help");
                builder.AddAttribute(23, "class", "form-text");
                builder.AddContent(24, Description);
                builder.CloseElement();
            }

            if (HasValidationErrors)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "invalid-feedback");
                builder.AddAttribute(37, "id", string.IsNullOrWhiteSpace(Description) ? _elementId + "-help" : null);
                builder.OpenComponent<ValidationMessage<TValue>>(27);
                builder.AddAttribute(28, "For", ValidationFor);
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Unlike the table, the textarea still renders normally and adds the configuration
            // panel below it.
            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "alert alert-danger mt-2");
                builder.AddAttribute(31, "role", "alert");
                builder.AddMarkupContent(32, "<h5 class=\"alert-heading\">P11Textarea Configuration Error:</h5>\r\n            ");
                builder.OpenElement(33, "p");
                builder.AddContent(34, _configurationErrorMessages);
                builder.CloseElement();
                builder.AddMarkupContent(35, "\r\n            <hr>\r\n            ");
                builder.AddMarkupContent(36, "<p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
