using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using pE.Services.LabelTranslation;
using pE.Services.Platform;
using pE.Utility;

namespace pE.Services.GlobalState;

/// <summary>
/// Register as a singleton (GlobalStateInitializer initializes it in a scope of its own), and
/// IPlatformBase too. It loads the translations with the registered HttpClient if that is a
/// singleton, else with one of its own on the app's base address.
/// </summary>
public class GlobalStateBase(IServiceProvider serviceProvider) : IGlobalStateBase
{
    private HttpClient? _http;
    private string? _translationsLanguage;
    private bool _isInitialized;

    public LocalStorageModel LocalStorage { get; } = new();

    public IReadOnlyDictionary<string, string> Translations { get; private set; } = new Dictionary<string, string>();

    public async Task EnsureInitializedAsync()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;
        var stored = await serviceProvider.GetRequiredService<IPlatformBase>().GetAsync(LocalStorage.language + Appl.ApplicationName);
        await LoadTranslationsAsync(string.IsNullOrEmpty(stored.out_value_str) ? "EN" : stored.out_value_str);
    }

    public async Task LoadTranslationsAsync(string language)
    {
        if (language == _translationsLanguage)
        {
            return;
        }
        _http ??= ResolveHttpClient();
        Translations = await TranslationLoader.LoadAsync(_http, language);
        _translationsLanguage = language;
    }

    private HttpClient ResolveHttpClient()
    {
        try
        {
            if (serviceProvider.GetService<HttpClient>() is { } http)
            {
                return http;
            }
        }
        catch (InvalidOperationException)
        {
            // A scoped HttpClient cannot be resolved from the root provider when scopes are validated.
        }
        return new HttpClient { BaseAddress = new Uri(serviceProvider.GetRequiredService<NavigationManager>().BaseUri) };
    }
}
