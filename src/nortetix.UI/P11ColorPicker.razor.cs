/*
 * Renders a native color input bound to a hex string, optionally tied to an EditContext field
 * named by ValidationFor. OnInitialized sets an empty value to black and builds the field
 * identifier. Each parameter set checks the hex format again and splits the captured attributes
 * between container and input. Input events flow through OnInputChanged into the CurrentValue
 * setter, which stores the value, raises ValueChanged and notifies the EditContext. That field's
 * validation messages then drive the is-invalid class and the feedback block. Unlike the checkbox,
 * configuration errors and Disabled do not stop input here; errors only add the alert.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace nortetix.UI;

public partial class P11ColorPicker : ComponentBase
{
    /// <summary>
    /// Created once per instance; it serves as the input id, the label's for target, and the base
    /// of the "-help" description id.
    /// </summary>
    protected string _elementId = Guid.NewGuid().ToString("N");

    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public string Description { get; set; }

    [Parameter]
    public bool ShowHexValue { get; set; } = true;

    /// <summary>
    /// The default means an aria-label is always rendered unless the caller sets this to null.
    /// </summary>
    [Parameter]
    public string? AriaLabel { get; set; } = "Select color";

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public bool ShowDevelopmentErrors { get; set; } = true;

    [Parameter]
    public string CssClass { get; set; } // For the container, will be merged

    [Parameter]
    public string Value { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>
    /// Cascaded by an enclosing form; it is null outside one, and every use checks for that.
    /// </summary>
    [CascadingParameter]
    private EditContext EditContext { get; set; }

    [Parameter]
    public Expression<Func<string>> ValidationFor { get; set; }

    /// <summary>
    /// Set only in OnInitialized when both EditContext and ValidationFor exist; otherwise it stays
    /// null, and validation styling and field notifications are skipped.
    /// </summary>
    private FieldIdentifier? _fieldIdentifier;

    protected string? _configurationErrorMessages;
    protected bool _hasConfigurationError = false;

    protected Dictionary<string, object>? ContainerAttributes;
    protected Dictionary<string, object>? InputAttributes;


    /// <summary>
    /// Value is assigned locally so the input and hex output update before the parent passes the
    /// value back. The comparison ignores case, so "#ABCDEF" replacing "#abcdef" raises no event.
    /// </summary>
    protected string CurrentValue
    {
        get => Value;
        set
        {
            if (!string.Equals(Value, value, StringComparison.OrdinalIgnoreCase))
            {
                Value = value;
                ValueChanged.InvokeAsync(Value);

                if (EditContext != null && _fieldIdentifier.HasValue)
                {
                    EditContext.NotifyFieldChanged(_fieldIdentifier.Value);
                }
            }
        }
    }

    /// <summary>
    /// Only messages for this one field count, not other errors in the form.
    /// </summary>
    protected bool HasValidationErrors => EditContext != null && _fieldIdentifier.HasValue && EditContext.GetValidationMessages(_fieldIdentifier.Value).Any();

    protected override void OnInitialized()
    {
        // A null or empty Value on first init becomes "#000000" and is reported through
        // ValueChanged. The field identifier is created only afterwards, so this default sends no
        // field-changed notification.
        if (string.IsNullOrEmpty(CurrentValue))
        {
            CurrentValue = "#000000";
        }

        if (EditContext != null && ValidationFor != null)
        {
            _fieldIdentifier = FieldIdentifier.Create(ValidationFor);
        }
    }

    protected override void OnParametersSet()
    {
        // Runs against the current Value each time, so a bad value passed later by the parent also
        // shows the warning.
        ValidateConfiguration();
        ExtractAdditionalAttributes();
    }

    private void ExtractAdditionalAttributes()
    {
        // New dictionaries on every pass leave both sets empty, not null, when nothing was
        // captured, and they drop keys from earlier passes.
        ContainerAttributes = new Dictionary<string, object>();
        InputAttributes = new Dictionary<string, object>();

        if (AdditionalAttributes != null)
        {
            foreach (var attr in AdditionalAttributes)
            {
                var key = attr.Key;
                var val = attr.Value;
                // Only the caller's id goes on the container, since the input keeps its own id;
                // every other attribute goes on the input alone, so none is doubled.
                if (string.Equals(key, "id", StringComparison.OrdinalIgnoreCase))
                {
                    ContainerAttributes[key] = val;
                }
                // Pass through any other attributes for the input element, excluding ones we handle specifically
                if (!string.Equals(key, "class", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "id", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "disabled", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "value", StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(key, "type", StringComparison.OrdinalIgnoreCase))
                {
                    InputAttributes[key] = val;
                }
            }
        }
    }

    /// <summary>
    /// Merges CssClass with a captured class attribute; for example, CssClass "card" and class
    /// "p-2" give "card p-2".
    /// </summary>
    protected string CalculatedContainerCssClass
    {
        get
        {
            StringBuilder cssClassBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(CssClass))
            {
                cssClassBuilder.Append(CssClass);
            }
            // Check for 'class' in additional attributes as well
            if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out var classValue))
            {
                var classValueStr = classValue?.ToString();
                if (!string.IsNullOrWhiteSpace(classValueStr))
                {
                    if (cssClassBuilder.Length > 0)
                    {
                        cssClassBuilder.Append(" ");
                    }

                    cssClassBuilder.Append(classValueStr);
                }
            }
            return cssClassBuilder.ToString().Trim();
        }
    }

    protected string CalculatedInputCssClass
    {
        get
        {
            List<string> classes = ["form-control", "form-control-color"];
            if (HasValidationErrors)
            {
                classes.Add("is-invalid");
            }

            return string.Join(" ", classes);
        }
    }

    /// <summary>
    /// Bound to oninput, so each value the browser reports while picking updates the binding right
    /// away.
    /// </summary>
    private void OnInputChanged(ChangeEventArgs e)
    {
        // e.Value for <input type="color"> is typically a hex string.
        string? newValue = e.Value?.ToString();
        // A null value is passed on as well; it replaces Value only if it differs.
        CurrentValue = newValue;
    }

    /// <summary>
    /// Accepts '#' followed by exactly six or three hex digits in either case, such as "#1a2B3c" or
    /// "#abc", but not "#abcd" or "red".
    /// </summary>
    [GeneratedRegex("^#([A-Fa-f0-9]{6}|[A-Fa-f0-9]{3})$")]
    private static partial Regex HexColorRegex();

    private void ValidateConfiguration()
    {
        _hasConfigurationError = false;
        _configurationErrorMessages = null;

        var errors = new List<string>();

        // Validate Value is a valid hex color (optional, as input type=color often handles this)
        // However, good to check if initial value is sensible.
        if (!string.IsNullOrEmpty(CurrentValue) && !HexColorRegex().IsMatch(CurrentValue))
        {
            errors.Add("P11ColorPicker Configuration Warning: Initial 'Value' '" + CurrentValue + "' is not a valid hex color string (e.g., #RRGGBB or #RGB).");
        }

        if (errors.Any())
        {
            _hasConfigurationError = true;
            _configurationErrorMessages = string.Join(Environment.NewLine, errors);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");

        __builder.AddAttribute(1, "class", CalculatedContainerCssClass);
        __builder.AddMultipleAttributes(2, ContainerAttributes);

        if (!string.IsNullOrWhiteSpace(Label))
        {
            __builder.OpenElement(3, "label");
            __builder.AddAttribute(4, "for", _elementId);
            __builder.AddAttribute(5, "class", "form-label");
            __builder.AddContent(6, Label);
            __builder.CloseElement();
        }

        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "d-flex align-items-center");

        __builder.OpenElement(9, "input");
        __builder.AddAttribute(10, "type", "color");
        __builder.AddAttribute(11, "id", _elementId);
        __builder.AddAttribute(12, "class", CalculatedInputCssClass);
        // Falls back to black when the value is null, because the color input needs a hex value.
        __builder.AddAttribute(13, "value", CurrentValue ?? "#000000");
        __builder.AddAttribute(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputChanged));
        // Captured attributes come after id, class and value, which they never contain, and before
        // disabled and aria-label, which the component sets last.
        __builder.AddMultipleAttributes(15, InputAttributes);
        __builder.AddAttribute(16, "disabled", Disabled);
        __builder.AddAttribute(17, "aria-label", AriaLabel);
        // The description id is referenced when there is a Description or when validation messages
        // are present; without a Description the validation message carries that id.
        __builder.AddAttribute(18, "aria-describedby", string.IsNullOrWhiteSpace(Description) && !HasValidationErrors ? null : _elementId + "-help");
        __builder.CloseElement();

        if (ShowHexValue)
        {
            __builder.OpenElement(19, "output");
            __builder.AddAttribute(20, "class", "ms-3 text-nowrap");
            // Shows the current value as stored, with its case kept as given.
            __builder.AddContent(21, CurrentValue);
            __builder.CloseElement();
        }

        __builder.CloseElement();

        if (!string.IsNullOrWhiteSpace(Description))
        {
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "id", _elementId + "-help");
            __builder.AddAttribute(24, "class", "form-text");
            __builder.AddContent(25, Description);
            __builder.CloseElement();
        }

        if (HasValidationErrors)
        {
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "invalid-feedback d-block");
            // This id is set only when there is no Description, so exactly one element carries the
            // id that aria-describedby points to.
            __builder.AddAttribute(38, "id", string.IsNullOrWhiteSpace(Description) ? _elementId + "-help" : null);
            // Renders the EditContext messages for the expression in ValidationFor.
            __builder.OpenComponent<ValidationMessage<string>>(28);
            __builder.AddComponentParameter(29, "For", ValidationFor);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        if (_hasConfigurationError && ShowDevelopmentErrors)
        {
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "class", "alert alert-danger mt-2");
            __builder.AddAttribute(32, "role", "alert");
            __builder.AddMarkupContent(33, @"<h5 class=""alert-heading"">P11ColorPicker Configuration Error:</h5>
            ");
            __builder.OpenElement(34, "p");
            // Multiple warnings are joined with Environment.NewLine and rendered as text content.
            __builder.AddContent(35, _configurationErrorMessages);
            __builder.CloseElement();

            __builder.AddMarkupContent(36, @"
            <hr>
            ");
            __builder.AddMarkupContent(37, "<p class=\"mb-0\">This is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors = false</code> to suppress this warning.</p>");

            __builder.CloseElement(); // Closes the div.alert-danger
        }

        __builder.CloseElement(); // Closes the outer div
    }

}
