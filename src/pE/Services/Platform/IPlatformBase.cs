using Microsoft.JSInterop;
using pE.Services.AppState;
using pE.Services.SqlClient;

namespace pE.Services.Platform;

/// <summary>
/// What the app needs from the device it runs on: key/value settings, clipboard, sharing, files
/// and the native back button. PlatformBase is the browser's; a native host brings its own.
/// </summary>
public interface IPlatformBase
{
    PLATFORMS GetCurrPlatform();

    /// <summary>The stored value in out_value_str (null when the key is not set); a failure in out_err.</summary>
    Task<ScalarModel> GetAsync(string key);
    Task SetAsync(string key, string value);
    Task RemoveAsync(string key);

    Task CopyTextToClipboard(string text);
    Task ShareText(string title, string text);

    /// <summary>A folder chosen by the user for SaveFileNativeAsync; "" or null when there is none.</summary>
    Task<string?> DirectoryPicker();

    /// <summary>Saves the stream as a file; out_value_bool tells success, out_err why not.</summary>
    Task<ScalarModel> SaveFileNativeAsync(string fileName, Stream content, string directory, string mimeType);

    /// <summary>
    /// Hands the native bridge the component whose [JSInvokable("HandleNativeBack")] method
    /// receives the back button (canGoBack).
    /// </summary>
    Task RegisterNativeNavigationAsync<T>(DotNetObjectReference<T>? dotNetRef) where T : class;
    Task NavigateBackAsync();
    Task ExitAppAsync();
}
