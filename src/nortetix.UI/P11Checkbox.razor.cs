/*
 * Renders a checkbox or switch bound to a bool or bool? value, building its markup by hand in
 * BuildRenderTree. On every parameter update, OnParametersSet rebuilds the derived state in a
 * fixed order: clear messages, split the captured attributes, validate, compute the checked flag,
 * then build the class strings. GenerateCssClasses must run after PerformValidation because it
 * reads the error flag that validation fills. User clicks reach OnCheckboxChanged, which turns the
 * DOM value into TValue and raises ValueChanged only on a real change. Value is never assigned
 * here, so the box follows the parent's value on the next parameter set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Text;

namespace nortetix.UI;

public partial class P11Checkbox<TValue> : ComponentBase
{
    /// <summary>
    /// Created once per instance with format "N" (32 hex digits, no hyphens); it links the input
    /// id, the label's for, and the description id with "-help" appended.
    /// </summary>
    protected string _elementId = Guid.NewGuid().ToString("N");
    protected bool _isChecked;
    /// <summary>
    /// Holds every message from one parameter pass; any non-empty content counts as a configuration
    /// error through _hasConfigurationError.
    /// </summary>
    protected StringBuilder _configurationErrorMessages = new();

    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public string AriaLabel { get; set; }

    [Parameter]
    public string Description { get; set; }

    [Parameter]
    public TValue Value { get; set; }

    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    /// <summary>
    /// Any attribute the caller sets that matches no parameter lands here, and
    /// ExtractAdditionalAttributes splits it between container and input.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    [Parameter]
    public string CssClass { get; set; }

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public bool IsSwitch { get; set; } = false;

    [Parameter]
    public CheckboxTextPosition TextPosition { get; set; }

    /// <summary>
    /// Defaults to true, so the error alert and the is-invalid class appear unless the caller turns
    /// them off.
    /// </summary>
    [Parameter]
    public bool ShowDevelopmentErrors { get; set; } = true;

    protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

    protected string CalculatedContainerCssClass { get; set; } = string.Empty;
    protected string CalculatedInputCssClass { get; set; } = string.Empty;
    protected string CalculatedLabelCssClass { get; set; } = string.Empty;
    protected string CalculatedFormCheckDivClass { get; set; } = string.Empty;

    protected Dictionary<string, object>? ContainerAttributes { get; set; }
    protected Dictionary<string, object>? InputAttributes { get; set; }


    protected override void OnParametersSet()
    {
        // The builder lives across parameter sets, so without this clear, old messages would pile
        // up and a fixed error would still block changes.
        _configurationErrorMessages.Clear();
        ExtractAdditionalAttributes();
        PerformValidation();
        UpdateCheckedState();
        GenerateCssClasses();
    }

    private void ExtractAdditionalAttributes()
    {
        if (AdditionalAttributes != null)
        {
            // The outer container gets only the caller's "id", which the input leaves to it, so
            // no attribute is doubled; container styling comes only from CssClass.
            ContainerAttributes = AdditionalAttributes
                .Where(attr => string.Equals(attr.Key, "id", StringComparison.OrdinalIgnoreCase))
                .ToDictionary(attr => attr.Key, attr => attr.Value);

            // Keys the component sets itself on the input are left out, and class is placed
            // nowhere, so caller values for class, checked, type, value and disabled are dropped.
            InputAttributes = AdditionalAttributes
                .Where(attr => !string.Equals(attr.Key, "class", StringComparison.OrdinalIgnoreCase) &&
                               !string.Equals(attr.Key, "id", StringComparison.OrdinalIgnoreCase) &&
                               !string.Equals(attr.Key, "checked", StringComparison.OrdinalIgnoreCase) &&
                               !string.Equals(attr.Key, "type", StringComparison.OrdinalIgnoreCase) &&
                               !string.Equals(attr.Key, "value", StringComparison.OrdinalIgnoreCase) &&
                               !string.Equals(attr.Key, "disabled", StringComparison.OrdinalIgnoreCase))
                .ToDictionary(attr => attr.Key, attr => attr.Value);
        }
        else
        {
            // With no captured attributes, both sets are null and AddMultipleAttributes adds
            // nothing.
            ContainerAttributes = null;
            InputAttributes = null;
        }
    }

    private void PerformValidation()
    {
        // GetUnderlyingType returns null for a non-nullable type, so the fallback keeps TValue:
        // bool? gives bool, bool gives bool, and string gives string and an error.
        Type actualTValue = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        if (actualTValue != typeof(bool))
        {
            _configurationErrorMessages.AppendLine($"P11Checkbox Configuration Error: TValue for P11Checkbox must be 'bool' or 'bool?'. Current TValue is '{typeof(TValue).Name}'.");
        }

        // A Label of only spaces counts as missing; this warning is also a configuration error, so
        // it blocks changes like a type error does.
        if (string.IsNullOrWhiteSpace(Label) && string.IsNullOrWhiteSpace(AriaLabel))
        {
            _configurationErrorMessages.AppendLine("Accessibility Warning: The checkbox is missing both a visible 'Label' and an 'AriaLabel'. For accessibility (A11y), please provide at least one of these parameters.");
        }
    }

    /// <summary>
    /// The box is checked only for a true value (bool or bool?); false and null leave it
    /// unchecked.
    /// </summary>
    private void UpdateCheckedState()
    {
        _isChecked = Value is bool isChecked && isChecked;
    }

    private void GenerateCssClasses()
    {
        var containerBuilder = new StringBuilder();
        if (!string.IsNullOrEmpty(CssClass))
        {
            containerBuilder.Append($" {CssClass}");
        }
        // The container class is just CssClass without surrounding spaces; for example, " card "
        // gives "card", and an empty or null CssClass gives "".
        CalculatedContainerCssClass = containerBuilder.ToString().Trim();

        // For example, a configuration error shown while Disabled is set gives "form-check-input
        // is-invalid disabled".
        var inputCssBuilder = new StringBuilder("form-check-input");
        if (_hasConfigurationError && ShowDevelopmentErrors)
        {
            inputCssBuilder.Append(" is-invalid");
        }
        if (Disabled)
        {
            inputCssBuilder.Append(" disabled");
        }
        CalculatedInputCssClass = inputCssBuilder.ToString().Trim();

        var labelCssBuilder = new StringBuilder();
        if (Disabled)
        {
            labelCssBuilder.Append(" text-body-secondary");
        }
        CalculatedLabelCssClass = labelCssBuilder.ToString().Trim();

        // For example, IsSwitch with TextPosition Left gives "form-check form-switch
        // form-check-reverse".
        var formCheckDivBuilder = new StringBuilder("form-check");
        if (IsSwitch)
        {
            formCheckDivBuilder.Append(" form-switch");
        }
        if (TextPosition == CheckboxTextPosition.Left)
        {
            formCheckDivBuilder.Append(" form-check-reverse");
        }
        CalculatedFormCheckDivClass = formCheckDivBuilder.ToString().Trim();
    }

    protected async Task OnCheckboxChanged(ChangeEventArgs e)
    {
        // While a configuration error or Disabled is set, a DOM change is ignored and ValueChanged
        // is not raised.
        if (_hasConfigurationError || Disabled) return;

        bool isCheckedDomValue = false;
        // The bool case is taken first; a string goes through bool.TryParse, which ignores case,
        // so "True" and "false" both work. Any other value is logged and the change is dropped.
        if (e.Value is bool b)
        {
            isCheckedDomValue = b;
        }
        else if (e.Value is string sVal && bool.TryParse(sVal, out bool parsedBool))
        {
            isCheckedDomValue = parsedBool;
        }
        else
        {
            Console.WriteLine($"P11Checkbox: Could not parse value '{e.Value}' of type '{e.Value?.GetType().Name ?? "null"}' to bool.");
            return;
        }

        // This default is reached only on the unsupported-type path, which returns before it is
        // used.
        TValue newValue = default;
        if (typeof(TValue) == typeof(bool))
        {
            // Boxing through object lets the bool be cast to the generic TValue; the boxed bool
            // unboxes into bool? as well, so this handler never produces null.
            newValue = (TValue)(object)isCheckedDomValue;
        }
        else if (Nullable.GetUnderlyingType(typeof(TValue)) == typeof(bool))
        {
            newValue = (TValue)(object)isCheckedDomValue;
        }
        else
        {
            Console.WriteLine($"P11Checkbox: Unsupported TValue type '{typeof(TValue).Name}' for checkbox.");
            return;
        }

        // For example, with bool? Value null and the DOM reporting false, the values differ and
        // ValueChanged gets false.
        if (!EqualityComparer<TValue>.Default.Equals(Value, newValue))
        {
            await ValueChanged.InvokeAsync(newValue);
        }
    }

    /// <summary>
    /// Each sequence number is a fixed constant, and the blocks that render only on some passes
    /// have their own numbers, so the render diff can match elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", CalculatedContainerCssClass);
        __builder.AddMultipleAttributes(2, ContainerAttributes);

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", CalculatedFormCheckDivClass);

        __builder.OpenElement(5, "input");
        __builder.AddAttribute(6, "type", "checkbox");
        __builder.AddAttribute(7, "class", CalculatedInputCssClass);
        __builder.AddAttribute(8, "id", _elementId);
        // A false bool makes Blazor leave out the checked and disabled attributes.
        __builder.AddAttribute(9, "checked", _isChecked);
        __builder.AddAttribute(10, "disabled", Disabled);
        __builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnCheckboxChanged));
        __builder.AddMultipleAttributes(12, InputAttributes);

        // aria-label is set only when there is no visible Label but an AriaLabel is given; a null
        // value leaves the attribute out.
        __builder.AddAttribute(13, "aria-label", (string.IsNullOrWhiteSpace(Label) && !string.IsNullOrWhiteSpace(AriaLabel)) ? AriaLabel : null);
        // Points at the description div rendered below with the same id; it is left out when there
        // is no Description.
        __builder.AddAttribute(14, "aria-describedby", string.IsNullOrWhiteSpace(Description) ? null : _elementId + "-help");
        __builder.CloseElement();

        if (!string.IsNullOrWhiteSpace(Label))
        {
            __builder.OpenElement(15, "label");
            __builder.AddAttribute(16, "class", "form-check-label " + CalculatedLabelCssClass);
            __builder.AddAttribute(17, "for", _elementId);
            __builder.AddContent(18, Label);
            __builder.CloseElement();
        }

        // Closes the form-check div; the description and the alert sit below it, inside the outer
        // container.
        __builder.CloseElement();

        if (!string.IsNullOrWhiteSpace(Description))
        {
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "id", _elementId + "-help");
            __builder.AddAttribute(21, "class", "form-text");
            __builder.AddContent(22, Description);
            __builder.CloseElement();
        }

        if (_hasConfigurationError && ShowDevelopmentErrors)
        {
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "alert alert-danger mt-2");
            __builder.AddAttribute(25, "role", "alert");
            __builder.AddMarkupContent(26, @"<h5 class=""alert-heading"">P11Checkbox Configuration Error:</h5>
            ");
            __builder.OpenElement(27, "p");
            // Messages are joined by the line breaks AppendLine adds and rendered as text content,
            // not markup.
            __builder.AddContent(28, _configurationErrorMessages.ToString());
            __builder.CloseElement();

            __builder.AddMarkupContent(29, @"
            <hr>
            ");
            __builder.AddMarkupContent(30, "<p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");

            __builder.CloseElement();
        }

        __builder.CloseElement();
    }
}
