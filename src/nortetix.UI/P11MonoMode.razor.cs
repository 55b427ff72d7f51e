using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using nortetix.UI.Services;

namespace nortetix.UI;

/// <summary>
/// A high-level component that automates the logic for toggling between normal and monochromatic themes.
/// <br />
/// Überblickskomponente, die Logik für das Umschalten zwischen normaler und monochromer Theme-Anzeige automatisiert. 
/// </summary>
public class P11MonoMode : ComponentBase
{
    protected bool _hasConfigurationError;
    protected string _configurationErrorMessage;

    // Internal state to detect changes
    private bool _lastValueSwitch;
    private string _lastPrimary;
    private string _lastSecondary;
    private bool _lastUseCssDefault;
    private string _lastCssCustomerDefault;
    private string _lastCssCustomerMono;
    private string _lastCssVariableLight;
    private string _lastCssVariableLightRGB;
    private string _lastCssVariableDark;
    private string _lastCssVariableDarkRGB;

    /// <summary>
    /// The theme service for managing color themes.
    /// <br />
    /// Der Theme-Service für die Verwaltung von Farbthemen.
    /// </summary>
    [Inject] private IThemeService ThemeService { get; set; } = default!;

    /// <summary>
    /// Whether monochrome mode is enabled.
    /// <br />
    /// Gibt an, ob der monochrome Modus aktiviert ist.
    /// </summary>
    [Parameter] public bool ValueSwitch { get; set; }

    /// <summary>
    /// Callback when monochrome mode switch changes.
    /// <br />
    /// Callback, wenn sich der monochrome Modus-Schalter ändert.
    /// </summary>
    [Parameter] public EventCallback<bool> ValueSwitchChanged { get; set; }

    /// <summary>
    /// Callback when the primary color changes.
    /// <br />
    /// RÜckruf, wenn sich die Primärfarbe ändert.
    /// </summary>
    [Parameter] public EventCallback<string> ValuePrimaryChanged { get; set; }

    /// <summary>
    /// Callback when the Secondary color changes.
    /// <br />
    /// RÜckruf, wenn sich die Sekundärfarbe ändert.
    /// </summary>
    [Parameter] public EventCallback<string> ValueSecondaryChanged { get; set; }

    /// <summary>
    /// Whether to use the default CSS values.
    /// <br />
    /// Wenn gesetzt, werden die Default CSS Werte verwendet.
    /// </summary>
    [Parameter] public bool UseCssDefault { get; set; }

    /// <summary>
    /// The CSS content for the default theme.
    /// <br />
    /// Der CSS-Inhalt für das Default Theme.
    /// </summary>
    [Parameter] public string CssCustomerDefault { get; set; }

    /// <summary>
    /// The CSS content for the monochrome theme.
    /// <br />
    /// Der CSS-Inhalt für das monochrome Theme.
    /// </summary>
    [Parameter] public string CssCustomerMono { get; set; }

    /// <summary>
    /// The CSS variable name for the light color.
    /// <br />
    /// Der CSS-Variablenname für die helle Farbe.
    /// </summary>
    [Parameter] public string CssVariableLight { get; set; }

    /// <summary>
    /// The CSS variable name for the light color in RGB format.
    /// <br />
    /// Der CSS-Variablenname für die helle Farbe im RGB-Format.
    /// </summary>
    [Parameter] public string CssVariableLightRGB { get; set; }

    /// <summary>
    /// The CSS variable name for the dark color.
    /// <br />
    /// Der CSS-Variablenname für die dunkle Farbe.
    /// </summary>
    [Parameter] public string CssVariableDark { get; set; }

    /// <summary>
    /// The CSS variable name for the dark color in RGB format.
    /// <br />
    /// Der CSS-Variablenname für die dunkle Farbe im RGB-Format.
    /// </summary>
    [Parameter] public string CssVariableDarkRGB { get; set; }

    /// <summary>
    /// The CSS class for the container.
    /// <br />
    /// Die CSS-Klasse für den Container.
    /// </summary>
    [Parameter] public string CssClassContainer { get; set; }

    /// <summary>
    /// The CSS class for the primary color picker.
    /// <br />
    /// Die CSS-Klasse für den primären Farbwähler.
    /// </summary>
    [Parameter] public string CssClassPrimary { get; set; }

    /// <summary>
    /// The CSS class for the secondary color picker.
    /// <br />
    /// Die CSS-Klasse für den sekundären Farbwähler.
    /// </summary>
    [Parameter] public string CssClassSecondary { get; set; }

    /// <summary>
    /// The label for the mode switch.
    /// <br />
    /// Das Label für den Modus-Schalter.
    /// </summary>
    [Parameter] public string LabelSwitch { get; set; }

    /// <summary>
    /// The label for the primary color picker.
    /// <br />
    /// Das Label für den primären Farbwähler.
    /// </summary>
    [Parameter] public string LabelPrimary { get; set; }

    /// <summary>
    /// The description for the primary color picker.
    /// <br />
    /// Die Beschreibung für den primären Farbwähler.
    /// </summary>
    [Parameter] public string DescriptionPrimary { get; set; }

    /// <summary>
    /// The label for the Secondary color picker.
    /// <br />
    /// Das Label für den sekundären Farbwähler.
    /// </summary>
    [Parameter] public string LabelSecondary { get; set; }

    /// <summary>
    /// The description for the Secondary color picker.
    /// <br />
    /// Die Beschreibung für den sekundären Farbwähler.
    /// </summary>
    [Parameter] public string DescriptionSecondary { get; set; }

    /// <summary>
    /// The primary color value.
    /// <br />
    /// Der primäre Farbwert.
    /// </summary>
    [Parameter] public string ValuePrimary { get; set; } = string.Empty;

    /// <summary>
    /// The secondary color value.
    /// <br />
    /// Der sekundäre Farbwert.
    /// </summary>
    [Parameter] public string ValueSecondary { get; set; } = string.Empty;

    /// <summary>
    /// The aria label for the primary color picker.
    /// <br />
    /// Das Aria-Label für den primären Farbwähler.
    /// </summary>
    [Parameter] public string AriaLabelPrimary { get; set; } = "Select primary color";

    /// <summary>
    /// The aria label for the Secondary color picker.
    /// <br />
    /// Das Aria-Label für den sekundären Farbwähler.
    /// </summary>
    [Parameter] public string AriaLabelSecondary { get; set; } = "Select Secondary color";

    /// <summary>
    /// Whether to display switch style.
    /// <br />
    /// Gibt an, ob der Schalterstil angezeigt werden soll.
    /// </summary>
    [Parameter] public bool IsSwitch { get; set; } = true;

    /// <summary>
    /// Whether to show the hex value for the primary color.
    /// <br />
    /// Gibt an, ob der Hex-Wert für die Primärfarbe angezeigt werden soll.
    /// </summary>
    [Parameter] public bool ShowHexValuePrimary { get; set; } = true;

    /// <summary>
    /// Whether to show the hex value for the Secondary color.
    /// <br />
    /// Gibt an, ob der Hex-Wert für die Sekundärfarbe angezeigt werden soll.
    /// </summary>
    [Parameter] public bool ShowHexValueSecondary { get; set; } = true;

    /// <summary>
    /// Button orientation (horizontal or vertical).
    /// <br />
    /// Ausrichtung der Buttons (horizontal oder vertikal).
    /// </summary>
    [Parameter] public ButtonOrientation ButtonOrientation { get; set; }

    /// <summary>
    /// Gap size between elements.
    /// <br />
    /// Der Abstand zwischen den Elementen
    /// </summary>
    [Parameter] public int GapSize { get; set; } = 2;

    /// <summary>
    /// Whether to clear the current CSS theme before applying a new one.
    /// <br />
    /// Gibt an, ob das aktuelle CSS-Theme gelöscht werden soll, bevor ein neues angewendet wird.
    /// </summary>
    [Parameter] public bool ClearCurrentCssTheme { get; set; } = true;

    /// <summary>
    /// Whether to hide the component.
    /// <br />
    /// Gibt an, ob die Komponente ausgeblendet werden soll.
    /// </summary>
    [Parameter] public bool Hide { get; set; }

    /// <summary>
    /// Whether to hide the color selection (pickers) and show only the switch.
    /// <br />
    /// Wenn "true", werden die Farbauswahl (Picker) ausgeblendet und nur der Schalter angezeigt.
    /// </summary>
    [Parameter] public bool HideColorsSelection { get; set; }

    /// <summary>
    /// Checks if any relevant parameter has changed since last execution.
    /// <br />
    /// Prüft, ob sich relevante Parameter seit der letzten Ausführung geändert haben.
    /// </summary>
    private bool HasChanges()
    {
        // Any difference in the switch, the two colors, the CSS source flag, the customer CSS or
        // the four variable names counts as a change. Parameters outside this list, such as
        // ClearCurrentCssTheme or the labels, never cause the theme to be reapplied on their own.
        return _lastValueSwitch != ValueSwitch ||
               _lastPrimary != ValuePrimary ||
               _lastSecondary != ValueSecondary ||
               _lastUseCssDefault != UseCssDefault ||
               _lastCssCustomerDefault != CssCustomerDefault ||
               _lastCssCustomerMono != CssCustomerMono ||
               _lastCssVariableLight != CssVariableLight ||
               _lastCssVariableLightRGB != CssVariableLightRGB ||
               _lastCssVariableDark != CssVariableDark ||
               _lastCssVariableDarkRGB != CssVariableDarkRGB;
    }

    /// <summary>
    /// Lifecycle method called after parameters are set.
    /// <br />
    /// Lifecycle-Methode, die nach dem Setzen der Parameter aufgerufen wird.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Every error found is collected, so the message can list several problems at once instead
        // of stopping at the first one.
        var errors = new List<string>();
        // The error state is reset on each parameter pass. A configuration that has been corrected
        // therefore renders the controls again without any other action.
        _hasConfigurationError = false;
        _configurationErrorMessage = null;

        if (!UseCssDefault)
        {
            // When the built-in CSS is not used, both customer sheets are required up front, even
            // while only one of them is active, so toggling later cannot fail halfway.
            if (string.IsNullOrWhiteSpace(CssCustomerDefault) || string.IsNullOrWhiteSpace(CssCustomerMono))
            {
                errors.Add("Customer css data (default and mono) are missing.");
            }
        }

        // Colors are checked only while mono mode is on. Empty colors are allowed while the
        // default theme is showing.
        if (ValueSwitch)
        {
            if (string.IsNullOrWhiteSpace(ValuePrimary))
            {
                errors.Add("Primary color is missing.");
            }

            if (string.IsNullOrWhiteSpace(ValueSecondary))
            {
                errors.Add("Secondary color is missing.");
            }
        }

        if (errors.Count > 0)
        {
            _hasConfigurationError = true;
            // Example: both colors missing gives "Primary color is missing. | Secondary color is
            // missing."
            _configurationErrorMessage = string.Join(" | ", errors);
            // Returning early skips both the theme update and the snapshot update, so the page
            // keeps whatever theme it had before.
            return;
        }

        // The theme service is only called when a tracked parameter differs from the last
        // successful pass, so a parent re-render with the same values does not clear and reset the
        // page CSS again.
        if (HasChanges())
        {
            // Turning the switch off through a parameter applies the default theme, as a click
            // on the switch does in OnSwitchChanged.
            if (ValueSwitch)
            {
                ApplyMonoMode();
            }
            else if (_lastValueSwitch)
            {
                ApplyDefaultTheme();
            }

            // Update state tracking
            _lastValueSwitch = ValueSwitch;
            // The snapshot is taken only after validation has passed. A rejected configuration
            // leaves the old values in place, so fixing it later is still seen as a change.
            _lastPrimary = ValuePrimary;
            _lastSecondary = ValueSecondary;
            _lastUseCssDefault = UseCssDefault;
            _lastCssCustomerDefault = CssCustomerDefault;
            _lastCssCustomerMono = CssCustomerMono;
            _lastCssVariableLight = CssVariableLight;
            _lastCssVariableLightRGB = CssVariableLightRGB;
            _lastCssVariableDark = CssVariableDark;
            _lastCssVariableDarkRGB = CssVariableDarkRGB;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Applies the monochrome theme.
    /// <br />
    /// Wendet das monochrome Theme an.
    /// </summary>
    private void ApplyMonoMode()
    {
        // The click handlers call this directly, without going through the parameter validation,
        // so an earlier configuration error blocks any theme change.
        if (_hasConfigurationError) return;

        // When the switch is off or either color is empty, the component falls back to the default
        // theme instead of writing empty CSS variable values.
        if (!ValueSwitch || string.IsNullOrWhiteSpace(ValuePrimary) || string.IsNullOrWhiteSpace(ValueSecondary))
        {
            ApplyDefaultTheme();
            return;
        }

        ApplyMonoTheme(ValuePrimary, ValueSecondary);
    }

    /// <summary>
    /// Applies the default theme.
    /// <br />
    /// Wendet das Default Theme an.
    /// </summary>
    private void ApplyDefaultTheme()
    {
        // This check is repeated because OnSwitchChanged reaches this method directly. Only the
        // default sheet is needed here, so a missing mono sheet does not block the change.
        if (!UseCssDefault && string.IsNullOrWhiteSpace(CssCustomerDefault))
        {
            _hasConfigurationError = true;
            _configurationErrorMessage = "Customer default CSS is missing.";
            return;
        }

        // The built-in CSS is always cleared first. Customer CSS is kept only when
        // ClearCurrentCssTheme is false.
        if (ClearCurrentCssTheme || UseCssDefault)
        {
            ThemeService.ClearCurrentTheme();
        }

        if (UseCssDefault)
        {
            ThemeService.SetCurrentThemeCss(Models.CssColorThemeBootstrapAndMono.CssBootstrapColor);
        }
        else
        {
            ThemeService.SetCurrentThemeCss(CssCustomerDefault);
        }
    }

    /// <summary>
    /// Applies monochrome colors by setting CSS variables.
    /// <br />
    /// Wendet monochrome Farben durch Setzen von CSS-Variablen an.
    /// </summary>
    private void ApplyMonoTheme(string primary, string secondary)
    {
        // The customer mono sheet is checked here again because the color handlers can reach this
        // method without a new parameter pass.
        if (!UseCssDefault)
        {
            if (string.IsNullOrWhiteSpace(CssCustomerMono))
            {
                _hasConfigurationError = true;
                _configurationErrorMessage = "Customer mono CSS is missing.";
                return;
            }
        }

        if (ClearCurrentCssTheme || UseCssDefault)
        {
            ThemeService.ClearCurrentTheme();
        }

        if (UseCssDefault)
        {
            // The built-in mono sheet is set first and the variables are written after it, so the
            // picked colors override the values in the sheet.
            ThemeService.SetCurrentThemeCss(Models.CssColorThemeBootstrapAndMono.CssMonoColor);
            // Apply custom colors to CSS variables
            ThemeService.SetScopedVariables(":root", new Dictionary<string, string>
            {
                { string.IsNullOrWhiteSpace(CssVariableLight) ? "--tpc-color-light" : CssVariableLight, primary + " !important" },
                { string.IsNullOrWhiteSpace(CssVariableLightRGB) ? "--tpc-color-light-rgb" : CssVariableLightRGB, ThemeService.HexToRgb(primary) + " !important" },
                { string.IsNullOrWhiteSpace(CssVariableDark) ? "--tpc-color-dark" : CssVariableDark, secondary + " !important" },
                { string.IsNullOrWhiteSpace(CssVariableDarkRGB) ? "--tpc-color-dark-rgb" : CssVariableDarkRGB, ThemeService.HexToRgb(secondary) + " !important" }
            });
        }
        else
        {
            // With customer CSS, the sheet is applied unchanged and the picked colors are not
            // written anywhere.
            ThemeService.SetCurrentThemeCss(CssCustomerMono);
        }
    }

    /// <summary>
    /// Handles switch state changes.
    /// <br />
    /// Behandelt Änderungen des Schalters.
    /// </summary>
    private async Task OnSwitchChanged(bool value)
    {
        // The local value is set before the parent is notified so that ApplyMonoMode, called
        // below, already sees the new state. The parent can still send a different value back on
        // its next render.
        ValueSwitch = value;
        await ValueSwitchChanged.InvokeAsync(value);
        if (ValueSwitch)
        {
            ApplyMonoMode();
        }
        else
        {
            ApplyDefaultTheme();
        }
    }

    /// <summary>
    /// Handles primary color changes.
    /// <br />
    /// Behandelt Änderungen der Primärfarbe.
    /// </summary>
    private async Task OnPrimaryChanged(string value)
    {
        ValuePrimary = value;
        await ValuePrimaryChanged.InvokeAsync(value);
        // A color change only restyles the page while mono mode is active. When it is off, only
        // the parent is notified.
        if (ValueSwitch)
        {
            ApplyMonoMode();
        }
    }

    /// <summary>
    /// Handles secondary color changes.
    /// <br />
    /// Behandelt Änderungen der Sekundärfarbe.
    /// </summary>
    private async Task OnSecondaryChanged(string value)
    {
        ValueSecondary = value;
        await ValueSecondaryChanged.InvokeAsync(value);

        if (ValueSwitch)
        {
            ApplyMonoMode();
        }
    }

    /// <summary>
    /// Gets the CSS classes for the container.
    /// <br />
    /// Ruft die CSS-Klassen für den Container ab.
    /// </summary>
    protected string ContainerClasses
    {
        get
        {
            // A custom container class replaces the generated layout classes completely. It is not
            // appended to them.
            if (!string.IsNullOrWhiteSpace(CssClassContainer))
                return CssClassContainer;

            string orientationClass = ButtonOrientation switch {
                ButtonOrientation.Vertical => "flex-column",
                _ => "justify-content-between"
            };
            // The gap is clamped to the Bootstrap gap-0 to gap-5 range. Example: GapSize 8 gives
            // "gap-5", and -1 gives "gap-0".
            int safeGap = Math.Clamp(GapSize, 0, 5);
            var gapClass = $"gap-{safeGap}";
            return $"d-flex {orientationClass} {gapClass}";
        }
    }

    /// <summary>
    /// Builds the render tree for the component.<br />
    /// Renders either a configuration error message or the controls inside an error boundary (Guard).
    /// <br />
    /// Erstellt den Renderbaum für die Komponente. <br />
    /// Fehlerbehandlung: <br />
    /// Es wird entweder eine Konfigurationsfehlermeldung oder eine Fehlergrenze (Error Boundary) gerendert.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (!Hide)
        {
            // A configuration error replaces all the controls, so the user cannot toggle while the
            // setup is invalid.
            if (_hasConfigurationError)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "alert alert-danger border-2");
                __builder.AddAttribute(2, "role", "alert");
                __builder.AddMarkupContent(3, "<h6 class=\"alert-heading\">P11MonoMode Configuration Error</h6>");
                __builder.OpenElement(4, "p");
                __builder.AddAttribute(5, "class", "mb-1");
                __builder.AddContent(6, _configurationErrorMessage);
                __builder.CloseElement();
                __builder.AddMarkupContent(7, "<hr>");
                __builder.OpenElement(8, "p");
                __builder.AddAttribute(9, "class", "mb-0 small");
                __builder.AddContent(10, "Please correct the parameter(s) (e.g., ");
                __builder.OpenElement(11, "code");
                __builder.AddContent(12, "ValuePrimary");
                __builder.CloseElement();
                __builder.AddContent(13, ", ");
                __builder.OpenElement(14, "code");
                __builder.AddContent(15, "ValueSecondary");
                __builder.CloseElement();
                __builder.AddContent(16, ").");
                __builder.CloseElement();
                __builder.CloseElement();
                return;
            }

            // Exceptions thrown while the controls render are caught by the error boundary and
            // shown as a warning, instead of taking down the surrounding page.
            __builder.OpenComponent<ErrorBoundary>(17);
            __builder.AddAttribute(18, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(19, "div");
                childBuilder.AddAttribute(20, "class", ContainerClasses);

                childBuilder.OpenComponent<P11Checkbox<bool>>(21);
                childBuilder.AddComponentParameter(22, "Value", ValueSwitch);
                // Every user change is routed through the handlers so the theme is applied right
                // away, without waiting for the parent to re-render.
                childBuilder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool isChecked) => await OnSwitchChanged(isChecked)));
                childBuilder.AddComponentParameter(24, "Label", LabelSwitch);
                childBuilder.AddComponentParameter(25, "IsSwitch", IsSwitch);
                childBuilder.CloseComponent();

                if (!HideColorsSelection)
                {
                    childBuilder.OpenComponent<P11ColorPicker>(26);
                    childBuilder.AddComponentParameter(27, "Label", LabelPrimary);
                    childBuilder.AddComponentParameter(28, "CssClass", CssClassPrimary);
                    childBuilder.AddComponentParameter(29, "Description", DescriptionPrimary);
                    childBuilder.AddComponentParameter(30, "AriaLabel", AriaLabelPrimary);
                    childBuilder.AddComponentParameter(31, "ShowHexValue", ShowHexValuePrimary);
                    childBuilder.AddComponentParameter(32, "Value", ValuePrimary);
                    childBuilder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string color) => await OnPrimaryChanged(color)));
                    childBuilder.CloseComponent();

                    childBuilder.OpenComponent<P11ColorPicker>(34);
                    childBuilder.AddComponentParameter(35, "Label", LabelSecondary);
                    childBuilder.AddComponentParameter(36, "CssClass", CssClassSecondary);
                    childBuilder.AddComponentParameter(37, "Description", DescriptionSecondary);
                    childBuilder.AddComponentParameter(38, "AriaLabel", AriaLabelSecondary);
                    childBuilder.AddComponentParameter(39, "ShowHexValue", ShowHexValueSecondary);
                    childBuilder.AddComponentParameter(40, "Value", ValueSecondary);
                    childBuilder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string color) => await OnSecondaryChanged(color)));
                    childBuilder.CloseComponent();
                }

                childBuilder.CloseElement();
            }));

            __builder.AddAttribute(42, "ErrorContent", (RenderFragment<Exception>)(ex => errorBuilder =>
            {
                errorBuilder.OpenElement(43, "div");
                errorBuilder.AddAttribute(44, "class", "alert alert-warning");
                errorBuilder.AddAttribute(45, "style", "border: 2px solid orange; padding: 10px; margin: 5px 0; font-size: 0.9em;");
                errorBuilder.AddMarkupContent(46, "<p><strong>Oops! Mono Mode Controller Malfunction:</strong></p>");
                errorBuilder.AddMarkupContent(47, "<p>An unexpected error occurred during operation. Please try again.</p>");
                errorBuilder.OpenElement(48, "p");
                errorBuilder.AddAttribute(49, "class", "text-break small mt-2");
                errorBuilder.AddContent(50, "Error: ");
                errorBuilder.AddContent(51, ex.Message);
                errorBuilder.CloseElement();
                errorBuilder.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }
}
