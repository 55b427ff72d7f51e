using System.Net.Http.Json;
using pE.Utility;

namespace pE.Services.LabelTranslation;

public static class TranslationLoader
{
    /// <summary>
    /// Reads _content/pE/translations/{language}.json (a list of TranslationEntryModel) into a
    /// key → text map. English needs no file: its texts are the keys. A missing or unreadable
    /// file gives an empty map, so every text shows its key.
    /// </summary>
    public static async Task<Dictionary<string, string>> LoadAsync(HttpClient http, string language)
    {
        var translations = new Dictionary<string, string>();
        if (string.IsNullOrWhiteSpace(language) || language == "EN")
        {
            return translations;
        }
        try
        {
            var entries = await http.GetFromJsonAsync($"_content/pE/translations/{language}.json", JsonContext.Default.ListTranslationEntryModel);
            foreach (var entry in entries ?? [])
            {
                if (!string.IsNullOrEmpty(entry.Key) && !string.IsNullOrEmpty(entry.Value))
                {
                    translations[entry.Key] = entry.Value;
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[pE TranslationLoader] {language}: {ex.Message}");
        }
        return translations;
    }
}
