using nortetix.UI;
using pE.DbApp.Models;

namespace pE.Services.AppState;

/// <summary>
/// The state of the running app that pages, layout and services share: texts, language, start
/// status, device, user, storage location and the to-do list's events.
/// </summary>
public interface IAppStateBase
{
    #region Texts and log
    /// <summary>The text in the selected language; the key itself when there is no translation.</summary>
    string T(string key);
    /// <summary>Writes to the browser console; never throws.</summary>
    Task Log(string message, AppLogLevel level = AppLogLevel.Log, object? data = null, bool trace = false);
    Task Error(string message);
    #endregion

    #region Language, direction, accessibility
    string? SelectedLanguage { get; }
    bool HasSelectedLanguage();
    /// <summary>Loads the language's texts, selects it, and re-renders Routes when asked.</summary>
    Task LoadTranslations(bool routesStateHasChanged, string selectedLanguage);
    event Action? OnLanguageHasChanged;
    void LanguageHasChanged();
    LTR_RTL LtrRtl { get; }
    void UpdateLtrRtl(LTR_RTL ltrRtl);
    AccessibilityConfigModel AccessibilityConfig { get; }
    #endregion

    #region Start
    APP_LOADING_STATUS AppLoadingStatus { get; }
    void UpdateAppLoadingStatus(APP_LOADING_STATUS appLoadingStatus);
    bool IsAppInitialized { get; }
    void UpdateIsAppInitialized(bool isAppInitialized);
    event Action? OnRoutesStateHasChanged;
    void RoutesStateHasChanged();
    #endregion

    #region Layout and home page
    /// <summary>Raised when what the layout shows changes: direction, connectivity, storage location.</summary>
    event Action? OnChange;
    bool IsRootPageLoaded { get; }
    void UpdateIsRootPageLoaded(bool isRootPageLoaded);
    event Action? OnOpenAboutHome;
    void OpenAboutHome();
    event Action? OnRefreshLandingpage;
    void RefreshLandingpage();
    #endregion

    #region Device
    bool IsPhone { get; }
    /// <summary>Android, iOS or Windows app rather than a browser.</summary>
    bool? IsNativeApp { get; }
    bool HasIsNativeApp();
    NativeDevice NativeDeviceType { get; }
    bool IsInternetConnected { get; }
    /// <summary>Where a native app keeps its SQLite file; "" in a browser.</summary>
    string LocalSqLiteDbPath { get; set; }
    #endregion

    #region User and storage (set by the sign-in)
    /// <summary>The signed-in user's id.</summary>
    string UnixTS { get; set; }
    /// <summary>The identity provider; "tpc" = the app's own.</summary>
    string IdP { get; set; }
    string SecureStorageID { get; set; }
    bool Is2FAActivated { get; set; }
    STORAGE_LOCATION StorageLocation { get; }
    void UpdateStorageLocation(STORAGE_LOCATION storageLocation);
    /// <summary>A record key: Unix milliseconds and four random digits.</summary>
    string GenerateUniqueId();
    #endregion

    #region To-do list
    /// <summary>How many to-dos are loaded and shown at most.</summary>
    int TOP { get; set; }
    TodoCountModel RecordCounts { get; set; }
    event Action? OnAddNewTodo;
    event Action? OnSearchTodo;
    event Action? OnSortTodo;
    /// <summary>Reloads the list and expands the to-do with this UnixTS.</summary>
    event Func<string, Task>? OnRefreshTodoUnixTSAsync;
    void AddNewTodo();
    void SearchTodo();
    void SortTodo();
    Task RefreshTodoUnixTSAsync(string unixTS);
    #endregion
}
