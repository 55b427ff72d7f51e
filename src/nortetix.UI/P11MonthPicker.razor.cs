using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI;

public class P11MonthPicker : ComponentBase
{
    /// <summary>
    /// This is set only when the component sits inside an EditForm and ValidationFor is supplied.
    /// Without it, the validation styling and change notifications are skipped.
    /// </summary>
    private FieldIdentifier? _fieldIdentifier;

    protected string _configurationErrorMessages;
    protected bool _hasConfigurationError;
    protected Dictionary<string, object> ContainerAttributes;
    protected Dictionary<string, object> InputAttributes;

    /// <summary>
    /// Unique id of the input element, also used for the label and the help text.
    /// </summary>
    protected string _elementId = Guid.NewGuid().ToString("N");

    /// <summary>
    /// The label for the component.
    /// </summary>
    [Parameter] public string? Label { get; set; }

    /// <summary>
    /// The description or help text for the component.
    /// </summary>
    [Parameter] public string? Description { get; set; }

    /// <summary>
    /// Indicates if the component is disabled.
    /// </summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Custom CSS classes for the component container.
    /// </summary>
    [Parameter] public string? CssClass { get; set; }

    /// <summary>
    /// Whether to show the currently selected month as formatted text next to the picker.
    /// </summary>
    [Parameter] public bool ShowFormattedMonth { get; set; }

    /// <summary>
    /// Optional minimum month for the picker. The selectable range of months will not go earlier than this month.
    /// </summary>
    [Parameter] public DateTime? MinMonth { get; set; }

    /// <summary>
    /// Optional maximum month for the picker. The selectable range of months will not go later than this month.
    /// </summary>
    [Parameter] public DateTime? MaxMonth { get; set; }

    /// <summary>
    /// The selected month (represented as a DateTime for type safety, but should be treated as Year+Month).
    /// </summary>
    [Parameter] public DateTime? Value { get; set; }

    /// <summary>
    /// Callback to notify when the selected month changes.
    /// </summary>
    [Parameter] public EventCallback<DateTime?> ValueChanged { get; set; }

    /// <summary>
    /// Optional parameter to control whether to show development-time configuration errors.
    /// </summary>
    [Parameter] public bool ShowDevelopmentErrors { get; set; } = true;

    /// <summary>
    /// Captures any additional attributes not explicitly defined.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> AdditionalAttributes { get; set; }

    /// <summary>
    /// The EditContext cascaded from EditForm.
    /// </summary>
    [CascadingParameter]
    private EditContext EditContext { get; set; }

    /// <summary>
    /// Expression to identify the field for validation.
    /// </summary>
    [Parameter]
    public Expression<Func<DateTime?>> ValidationFor { get; set; }

    /// <summary>
    /// The internal current value of the month component.
    /// This wrapper ensures the value only stores the Year and Month.
    /// </summary>
    protected DateTime? CurrentValue
    {
        get => Value;
        set
        {
            // Update the value only when it's actually different
            var newValue = value.HasValue ? new DateTime(value.Value.Year, value.Value.Month, 1) : (DateTime?)null;
            // Both values are compared after being normalized to the first of the month. Picking
            // another day in the same month is not a change and raises no callback.
            if (!EqualityComparer<DateTime?>.Default.Equals(Value, newValue))
            {
                Value = newValue;
                // This is not awaited, so the setter stays synchronous. The parent is updated
                // fire-and-forget.
                ValueChanged.InvokeAsync(Value);
                if (EditContext != null && _fieldIdentifier.HasValue)
                {
                    // Notifying the EditContext re-runs field validation, so the is-invalid class
                    // reflects the new value.
                    EditContext.NotifyFieldChanged(_fieldIdentifier.Value);
                }
            }
        }
    }

    protected bool HasValidationErrors => EditContext != null &&
                                          _fieldIdentifier.HasValue &&
                                          EditContext.GetValidationMessages(_fieldIdentifier.Value).Any();

    protected override void OnInitialized()
    {
        // Create FieldIdentifier for validation if ValidationFor is provided
        if (EditContext != null && ValidationFor != null)
        {
            // This is created once, at initialization. If ValidationFor or the EditContext changes
            // later, the field identifier does not follow.
            _fieldIdentifier = FieldIdentifier.Create(ValidationFor);
        }
    }

    protected override void OnParametersSet()
    {
        // The configuration is validated again on every parameter pass, so a fixed
        // MinMonth/MaxMonth pair clears the warning.
        ValidateConfiguration();
        ExtractAdditionalAttributes();

        if (Value.HasValue)
        {
            // Ensure the Value always has Day set to 1 for consistency, event if the date picked is not the 1st of the month.
            if (Value.Value.Day != 1)
            {
                // A day other than the 1st is normalized through CurrentValue, which also notifies
                // the parent. Example: 15 March 2024 becomes 1 March 2024.
                CurrentValue = new DateTime(Value.Value.Year, Value.Value.Month, 1);
            }
        }
    }

    private void ExtractAdditionalAttributes()
    {
        ContainerAttributes = new Dictionary<string, object>();
        InputAttributes = new Dictionary<string, object>();

        if (AdditionalAttributes != null)
        {
            foreach (var kvp in AdditionalAttributes)
            {
                var key = kvp.Key;
                var value = kvp.Value;

                // Only the caller's id goes on the container, since the input keeps its own id;
                // every other attribute goes on the input alone, so none is doubled, and the
                // class is merged into the input classes.
                if (string.Equals(key, "id", StringComparison.OrdinalIgnoreCase))
                {
                    ContainerAttributes[key] = value;
                }

                // Filter attributes that should not be applied to the input element
                if (!string.Equals(key, "id", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "class", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "disabled", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "value", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "min", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "max", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "type", StringComparison.OrdinalIgnoreCase))
                {
                    InputAttributes[key] = value;
                }
            }
        }
    }

    protected string CalculatedContainerCssClass
    {
        get
        {
            if (!string.IsNullOrEmpty(CssClass))
                return CssClass;

            return "";
        }
    }

    protected string CalculatedInputCssClass
    {
        get
        {
            var classBuilder = new StringBuilder("form-control");
            if (HasValidationErrors)
            {
                classBuilder.Append(" is-invalid");
            }

            // A caller's class is appended after form-control and is-invalid, so the Bootstrap
            // base classes are always kept.
            if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out var additionalClass))
            {
                var className = additionalClass?.ToString();
                if (!string.IsNullOrWhiteSpace(className))
                {
                    classBuilder.Append($" {className}");
                }
            }

            return classBuilder.ToString();
        }
    }

    protected void OnInputChanged(ChangeEventArgs e)
    {
        var valueString = e.Value?.ToString();
        if (string.IsNullOrWhiteSpace(valueString))
        {
            CurrentValue = null;
            return;
        }

        // The HTML month input returns a string in "yyyy-MM" format -> Convert to DateTime(yyyy, MM, 1)
        if (DateTime.TryParseExact(valueString + "-01", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
        {
            CurrentValue = result;
        }
        else
        {
            // Handle potential parsing failures (e.g., malformed input from user or browser)
            Console.WriteLine($"P11MonthPicker: Failed to parse month string '{valueString}'. Setting value to null.");
            // An input that cannot be parsed clears the value instead of keeping a stale month.
            CurrentValue = null;
        }
    }

    private void ValidateConfiguration()
    {
        _hasConfigurationError = false;
        _configurationErrorMessages = null;
        var errors = new List<string>();

        // Validate that MinMonth and MaxMonth are logically ordered
        if (MinMonth.HasValue && MaxMonth.HasValue)
        {
            // Only the year and month are compared, so a min and max inside the same month are
            // accepted whatever their days are.
            var firstDayOfMin = new DateTime(MinMonth.Value.Year, MinMonth.Value.Month, 1);
            var firstDayOfMax = new DateTime(MaxMonth.Value.Year, MaxMonth.Value.Month, 1);
            if (firstDayOfMin > firstDayOfMax)
            {
                errors.Add($"P11MonthPicker Configuration Error: 'MinMonth' ({MinMonth.Value.ToString("MMMM yyyy", CultureInfo.CurrentCulture)}) must be earlier than or equal to 'MaxMonth' ({MaxMonth.Value.ToString("MMMM yyyy", CultureInfo.CurrentCulture)}).");
            }
        }

        // Set configuration error flags
        if (errors.Any())
        {
            _hasConfigurationError = true;
            _configurationErrorMessages = string.Join(Environment.NewLine, errors);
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

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center");

        builder.OpenElement(9, "input");
        builder.AddAttribute(10, "type", "month");
        builder.AddAttribute(11, "id", _elementId);
        builder.AddAttribute(12, "class", CalculatedInputCssClass);
        // The invariant "yyyy-MM" format is what a month input expects, whatever the current
        // culture is.
        builder.AddAttribute(13, "value", CurrentValue?.ToString("yyyy-MM", CultureInfo.InvariantCulture));
        builder.AddAttribute(14, "min", MinMonth?.ToString("yyyy-MM", CultureInfo.InvariantCulture));
        builder.AddAttribute(15, "max", MaxMonth?.ToString("yyyy-MM", CultureInfo.InvariantCulture));
        builder.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputChanged));
        // Caller attributes are added before disabled and aria-describedby, so those two are
        // always set by the component.
        builder.AddMultipleAttributes(17, InputAttributes);
        builder.AddAttribute(18, "disabled", Disabled);
        // aria-describedby is only set when there is help text or there are validation errors. It
        // points to the "-help" id, which the help text has, or without it the validation message.
        builder.AddAttribute(19, "aria-describedby", string.IsNullOrWhiteSpace(Description) && !HasValidationErrors ? null : _elementId + "-help");
        builder.CloseElement();

        if (ShowFormattedMonth)
        {
            builder.OpenElement(20, "output");
            builder.AddAttribute(21, "class", "ms-3 text-nowrap");
            if (CurrentValue.HasValue)
            {
                builder.AddContent(22, CurrentValue.Value.ToString("MMMM yyyy", CultureInfo.CurrentCulture));
            }
            else
            {
                builder.AddMarkupContent(23, "<span>(no Month)</span>");
            }
            builder.CloseElement();
        }

        builder.CloseElement();

        if (!string.IsNullOrWhiteSpace(Description))
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "id", _elementId + "-help");
            builder.AddAttribute(26, "class", "form-text");
            builder.AddContent(27, Description);
            builder.CloseElement();
        }

        if (HasValidationErrors)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "invalid-feedback d-block");
            builder.AddAttribute(40, "id", string.IsNullOrWhiteSpace(Description) ? _elementId + "-help" : null);
            builder.OpenComponent<ValidationMessage<DateTime?>>(30);
            builder.AddComponentParameter(31, "For", ValidationFor);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The configuration warning is shown together with the input and does not replace it,
        // unlike the mono mode component.
        if (_hasConfigurationError && ShowDevelopmentErrors)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "alert alert-danger mt-2");
            builder.AddAttribute(34, "role", "alert");
            builder.AddMarkupContent(35, "<h5 class=\"alert-heading\">P11MonthPicker Configuration Error:</h5>");
            builder.OpenElement(36, "p");
            builder.AddContent(37, _configurationErrorMessages);
            builder.CloseElement();
            builder.AddMarkupContent(38, "<hr>");
            builder.AddMarkupContent(39, "<p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
