namespace pE.Utility;

public static class TranslationLanguages
{
    /// <summary>
    /// Locale code (also the name of the translation file and of the help texts) and display
    /// name of every language the app offers. AR is the only right-to-left one.
    /// </summary>
    public static readonly Dictionary<string, string> AvailableLanguages = new()
    {
        { "EN", "English" },
        { "DE", "Deutsch" },
        { "FR", "Français" },
        { "IT", "Italiano" },
        { "AR", "العربية" },
        { "ZH", "中文" },
        { "HI", "हिन्दी" },
        { "ES", "Español" },
        { "ID", "Bahasa Indonesia" },
        { "PT", "Português" },
        { "SRL", "Srpski (latinica)" },
        { "SRC", "Српски (ћирилица)" },
    };
}
