/*
 * Keeps one user's theme in memory: a theme sheet, a letter-spacing text, :root variables and
 * variable blocks per selector. Every setter ends in NotifyChanged, which raises OnChange so a
 * subscriber can re-render from the getters. The dictionary getters return the stored dictionaries
 * themselves, and GetRenderableScopedBlocks builds its strings lazily.
 */
using System.Globalization;

namespace nortetix.UI.Services;

/// <summary>
/// In-memory theme state for one user (registered scoped).
/// </summary>
public class ThemeService : IThemeService
{
    /// <summary>
    /// Static, so this one dictionary is shared by every instance.
    /// </summary>
    private static readonly Dictionary<string, string> _staticDefaults = new()
    {
        { "--nortetix-height-footer-fix", "0px" },
    };

    private readonly Dictionary<string, string> _currentVariables = new();
    private readonly Dictionary<string, Dictionary<string, string>> _scopedVariables = new();
    private string _currentThemeCss = string.Empty;
    private string _letterSpacing = string.Empty;

    public event Action? OnChange;

    public string LetterSpacing
    {
        get => _letterSpacing;
        set
        {
            _letterSpacing = value ?? string.Empty;
            NotifyChanged();
        }
    }

    public string GetCurrentThemeCss() => _currentThemeCss;

    public void SetCurrentThemeCss(string css)
    {
        _currentThemeCss = css ?? string.Empty;
        NotifyChanged();
    }

    public void ClearCurrentTheme()
    {
        _currentThemeCss = string.Empty;
        NotifyChanged();
    }

    public IEnumerable<KeyValuePair<string, string>> GetStaticDefaults() => _staticDefaults;

    public IEnumerable<KeyValuePair<string, string>> GetCurrentVariables() => _currentVariables;

    public void SetScopedVariables(string selector, Dictionary<string, string> variables)
    {
        // Merges into an existing selector's block. For example, {--a: 1px} followed by {--a: 2px,
        // --b: 3px} leaves --a: 2px and --b: 3px.
        if (!_scopedVariables.TryGetValue(selector, out var block))
        {
            block = new Dictionary<string, string>();
            _scopedVariables[selector] = block;
        }
        foreach (var variable in variables)
        {
            block[variable.Key] = variable.Value;
        }
        NotifyChanged();
    }

    /// <summary>
    /// Evaluated lazily, so each enumeration shows the blocks as they are at that moment. A
    /// selector with no variables still renders as the selector with empty braces.
    /// </summary>
    public IEnumerable<string> GetRenderableScopedBlocks() =>
        _scopedVariables.Select(scope =>
            scope.Key + " { " + string.Concat(scope.Value.Select(v => v.Key + ": " + v.Value + "; ")) + "}\r\n");

    public string HexToRgb(string hex)
    {
        var digits = (hex ?? string.Empty).Trim().TrimStart('#');
        if (digits.Length == 3)
        {
            // "#abc" is short for "#aabbcc".
            digits = string.Concat(digits.Select(c => new string(c, 2)));
        }
        // Six hex digits fit in 24 bits, so parsing cannot overflow. "#1e90ff" gives 30, 144, 255,
        // and "#abc" gives 170, 187, 204.
        if (digits.Length != 6 || !int.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
        {
            return "0, 0, 0";
        }
        return $"{(rgb >> 16) & 0xFF}, {(rgb >> 8) & 0xFF}, {rgb & 0xFF}";
    }

    private void NotifyChanged() => OnChange?.Invoke();
}
