/*
 * Holds the running app's shared state in one object. Pages, layout and services read it and
 * subscribe to its events, and its setters announce changes. Texts come from IGlobalStateBase's
 * translation table, device facts from IPlatformBase, and logs go through JS interop with a
 * console fallback. Only direction, connectivity, storage location and RecordCounts raise
 * OnChange; the loading and start flags change without any event.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using nortetix.UI;
using pE.DbApp.Models;
using pE.Services.GlobalState;
using pE.Services.Platform;

namespace pE.Services.AppState;

public class AppStateBase(IServiceProvider serviceProvider) : IAppStateBase
{
    /// <summary>
    /// All three services are resolved once, when this object is built, so a missing registration
    /// throws then rather than on first use.
    /// </summary>
    private readonly IGlobalStateBase _globalState = serviceProvider.GetRequiredService<IGlobalStateBase>();
    private readonly IPlatformBase _platform = serviceProvider.GetRequiredService<IPlatformBase>();
    private readonly IJSRuntime _js = serviceProvider.GetRequiredService<IJSRuntime>();

    #region Texts and log
    /// <summary>
    /// The null check comes first because TryGetValue throws on a null key. A null key yields "",
    /// and an unknown key yields itself, so an untranslated text shows as written.
    /// </summary>
    public string T(string key) => key != null && _globalState.Translations.TryGetValue(key, out var text) ? text : key ?? string.Empty;

    public async Task Log(string message, AppLogLevel level = AppLogLevel.Log, object? data = null, bool trace = false)
    {
        // Any failure of the JS call is caught and the line goes to Console.WriteLine as "[Error]
        // message", so logging never throws to the caller. The fallback drops data and trace.
        try
        {
            await _js.InvokeVoidAsync("pE_Web.console.log", level.ToString(), message, data, trace);
        }
        catch (Exception)
        {
            Console.WriteLine($"[{level}] {message}");
        }
    }

    public Task Error(string message) => Log(message, AppLogLevel.Error);
    #endregion

    #region Language, direction, accessibility
    public string? SelectedLanguage { get; private set; }
    public bool HasSelectedLanguage() => !string.IsNullOrWhiteSpace(SelectedLanguage);

    public async Task LoadTranslations(bool routesStateHasChanged, string selectedLanguage)
    {
        // The texts are loaded before SelectedLanguage is set, so HasSelectedLanguage turns true
        // only once they are in place; if loading throws, the previous language stays.
        await _globalState.LoadTranslationsAsync(selectedLanguage);
        SelectedLanguage = selectedLanguage;
        if (routesStateHasChanged)
        {
            RoutesStateHasChanged();
        }
    }

    public event Action? OnLanguageHasChanged;
    public void LanguageHasChanged() => OnLanguageHasChanged?.Invoke();

    public LTR_RTL LtrRtl { get; private set; }
    public void UpdateLtrRtl(LTR_RTL ltrRtl)
    {
        LtrRtl = ltrRtl;
        OnChange?.Invoke();
    }

    public AccessibilityConfigModel AccessibilityConfig { get; } = new();
    #endregion

    #region Start
    public APP_LOADING_STATUS AppLoadingStatus { get; private set; }
    public void UpdateAppLoadingStatus(APP_LOADING_STATUS appLoadingStatus) => AppLoadingStatus = appLoadingStatus;

    public bool IsAppInitialized { get; private set; }
    public void UpdateIsAppInitialized(bool isAppInitialized) => IsAppInitialized = isAppInitialized;

    public event Action? OnRoutesStateHasChanged;
    public void RoutesStateHasChanged() => OnRoutesStateHasChanged?.Invoke();
    #endregion

    #region Layout and home page
    public event Action? OnChange;

    public bool IsRootPageLoaded { get; private set; }
    public void UpdateIsRootPageLoaded(bool isRootPageLoaded) => IsRootPageLoaded = isRootPageLoaded;

    public event Action? OnOpenAboutHome;
    public void OpenAboutHome() => OnOpenAboutHome?.Invoke();

    public event Action? OnRefreshLandingpage;
    public void RefreshLandingpage() => OnRefreshLandingpage?.Invoke();
    #endregion

    #region Device
    /// <summary>
    /// Windows clients count as native but not as a phone, and NativeDeviceType below maps them to
    /// WEB.
    /// </summary>
    public bool IsPhone => _platform.GetCurrPlatform() is PLATFORMS.Android or PLATFORMS.IOS;
    public bool? IsNativeApp => _platform.GetCurrPlatform() != PLATFORMS.WEB;
    public bool HasIsNativeApp() => IsNativeApp == true;

    public NativeDevice NativeDeviceType => _platform.GetCurrPlatform() switch
    {
        PLATFORMS.Android => NativeDevice.ANDROID,
        PLATFORMS.IOS => NativeDevice.IPHONE,
        _ => NativeDevice.WEB
    };

    public bool IsInternetConnected { get; private set; } = true;

    /// <summary>Called by pE_Web.connectivity (AppInitializerBase starts it).</summary>
    [JSInvokable]
    public void UpdateIsInternetConnected(bool isInternetConnected)
    {
        IsInternetConnected = isInternetConnected;
        OnChange?.Invoke();
    }

    public string LocalSqLiteDbPath { get; set; } = string.Empty;
    #endregion

    #region User and storage
    public string UnixTS { get; set; } = string.Empty;
    public string IdP { get; set; } = string.Empty;
    public string SecureStorageID { get; set; } = string.Empty;
    public bool Is2FAActivated { get; set; }

    public STORAGE_LOCATION StorageLocation { get; private set; }
    public void UpdateStorageLocation(STORAGE_LOCATION storageLocation)
    {
        StorageLocation = storageLocation;
        OnChange?.Invoke();
    }

    /// <summary>
    /// Example: 1234567890123 milliseconds and a draw of 4821 give "12345678901234821". Next's
    /// upper bound is exclusive, so the suffix is always four digits, from 1000 to 9999.
    /// </summary>
    public string GenerateUniqueId() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() + Random.Shared.Next(1000, 10000);
    #endregion

    #region To-do list
    public int TOP { get; set; } = 100;
    /// <summary>Set by the to-do list after each load; the home page shows it (OnChange).</summary>
    public TodoCountModel RecordCounts
    {
        get => _recordCounts;
        // Every assignment raises OnChange, even when the same object is set again.
        set { _recordCounts = value; OnChange?.Invoke(); }
    }
    private TodoCountModel _recordCounts = new();

    public event Action? OnAddNewTodo;
    public event Action? OnSearchTodo;
    public event Action? OnSortTodo;
    public event Func<string, Task>? OnRefreshTodoUnixTSAsync;

    public void AddNewTodo() => OnAddNewTodo?.Invoke();
    public void SearchTodo() => OnSearchTodo?.Invoke();
    public void SortTodo() => OnSortTodo?.Invoke();

    public async Task RefreshTodoUnixTSAsync(string unixTS)
    {
        // Invoking a multicast Func<string, Task> directly returns only the last handler's task,
        // so each handler is awaited in turn, in subscription order. With no subscribers the list
        // is empty and nothing runs; a handler that throws stops the later ones.
        foreach (var handler in OnRefreshTodoUnixTSAsync?.GetInvocationList().Cast<Func<string, Task>>() ?? [])
        {
            await handler(unixTS);
        }
    }
    #endregion
}
