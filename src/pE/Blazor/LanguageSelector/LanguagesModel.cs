namespace pE.Blazor.LanguageSelector;

/// <summary>
/// An entry of the language select (pE.Pages.Language): locale code and display name.
/// </summary>
public class LanguagesModel
{
    public string LocaleCode { get; set; } = string.Empty;
    public string Language { get; set; } = string.Empty;
}
