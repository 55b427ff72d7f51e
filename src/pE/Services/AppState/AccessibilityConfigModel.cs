using nortetix.UI.Models;

namespace pE.Services.AppState;

/// <summary>
/// The accessibility settings bound by the Accessibility page; Save stores them and
/// AppInitializerBase loads them on start.
/// </summary>
public class AccessibilityConfigModel
{
    public bool IsOpenDropdownAccessibility { get; set; }
    public string SelectedLanguage { get; set; } = "EN";
    public string SelectedFontFamily { get; set; } = string.Empty;
    /// <summary>Null = the page's own.</summary>
    public FontSizeModel? SelectedFontSize { get; set; }
    public FontWeightModel? SelectedFontWeight { get; set; }
    /// <summary>Letter spacing; 0 = the page's own.</summary>
    public double SelectedSpacingValue { get; set; }
    /// <summary>Line height; 1.5 is Bootstrap's.</summary>
    public double SelectedLineHeightValue { get; set; } = 1.5;
    public bool IsActivatedMonochrome { get; set; }
    /// <summary>The monochrome theme's light and dark colour.</summary>
    public string SelectedPrimaryColor { get; set; } = "#ffffff";
    public string SelectedSecondaryColor { get; set; } = "#000000";
    /// <summary>The default and monochrome stylesheets P11MonoMode switches between.</summary>
    public string cssDefault { get; set; } = CssColorThemeBootstrapAndMono.CssBootstrapColor;
    public string cssMono { get; set; } = CssColorThemeBootstrapAndMono.CssMonoColor;
}
