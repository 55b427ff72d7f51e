namespace nortetix.UI.Services;

/// <summary>
/// Holds the page's theme: one theme sheet, CSS variables for :root and variable blocks scoped to
/// selectors. P11ThemeStyle renders it all into one style element and re-renders on OnChange.
/// </summary>
public interface IThemeService
{
    /// <summary>
    /// Raised after every change made through this service.
    /// </summary>
    event Action? OnChange;

    /// <summary>
    /// Text written inside the :root block after the variables (e.g. "letter-spacing: 0.05em;").
    /// </summary>
    string LetterSpacing { get; set; }

    /// <summary>
    /// The current theme sheet, or an empty string when none is set.
    /// </summary>
    string GetCurrentThemeCss();

    /// <summary>
    /// Sets the theme sheet (complete CSS), replacing the previous one.
    /// </summary>
    void SetCurrentThemeCss(string css);

    /// <summary>
    /// Removes the theme sheet; scoped variables stay.
    /// </summary>
    void ClearCurrentTheme();

    /// <summary>
    /// The library's default variables, written first into :root.
    /// </summary>
    IEnumerable<KeyValuePair<string, string>> GetStaticDefaults();

    /// <summary>
    /// Variables written into :root after the static defaults.
    /// </summary>
    IEnumerable<KeyValuePair<string, string>> GetCurrentVariables();

    /// <summary>
    /// Sets variables for a selector (e.g. ":root"); they are merged with earlier variables of the
    /// same selector, a repeated name takes the new value.
    /// </summary>
    /// <param name="selector">CSS selector of the block.</param>
    /// <param name="variables">Variable names (with "--") and values.</param>
    void SetScopedVariables(string selector, Dictionary<string, string> variables);

    /// <summary>
    /// One complete CSS block per selector, e.g. ":root { --x: 1px; }".
    /// </summary>
    IEnumerable<string> GetRenderableScopedBlocks();

    /// <summary>
    /// Converts "#rrggbb" (or "#rgb") to "r, g, b" for the -rgb variables; anything else gives
    /// "0, 0, 0".
    /// </summary>
    string HexToRgb(string hex);
}
