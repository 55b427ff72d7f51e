namespace pE.Services.GlobalState;

/// <summary>
/// App-wide state, one object for the whole app: the storage key prefixes and the translations
/// of the chosen language.
/// </summary>
public interface IGlobalStateBase
{
    LocalStorageModel LocalStorage { get; }

    /// <summary>English text → text in the loaded language; see IAppStateBase.T.</summary>
    IReadOnlyDictionary<string, string> Translations { get; }

    /// <summary>Once, at program start: loads the translations of the stored language.</summary>
    Task EnsureInitializedAsync();

    /// <summary>Loads the translation file of the language unless it is the one loaded.</summary>
    Task LoadTranslationsAsync(string language);
}
