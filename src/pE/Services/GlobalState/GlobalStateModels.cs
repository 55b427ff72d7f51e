namespace pE.Services.GlobalState;

/// <summary>
/// One entry of a translation file (wwwroot/translations/{LANG}.json): the English text used as
/// key in IAppStateBase.T, and its translation.
/// </summary>
public class TranslationEntryModel
{
    public string Key { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}

// Serializable through JsonContext; the code reads none of their fields yet.

public class ConnectionStringParametersModel { }

public class DownloadAppModel { }
