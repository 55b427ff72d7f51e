using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using pE.Services.AppState;
using pE.Services.SqlClient;
using pE.Services.Store;

namespace pE.Services.Platform;

/// <summary>
/// IPlatformBase in the browser, through the pE_Web script (_content/pE/pE_Web.js).
/// </summary>
public class PlatformBase(IServiceProvider serviceProvider) : IPlatformBase
{
    private readonly IJSRuntime _js = serviceProvider.GetRequiredService<IJSRuntime>();

    public PLATFORMS GetCurrPlatform() => PLATFORMS.WEB;

    public async Task<ScalarModel> GetAsync(string key)
    {
        try
        {
            return new ScalarModel { out_value_str = await BrowserStorage.GetAsync(_js, key) };
        }
        catch (Exception ex)
        {
            return new ScalarModel { out_err = ex.Message };
        }
    }

    public async Task SetAsync(string key, string value) => await BrowserStorage.SetAsync(_js, key, value);

    public async Task RemoveAsync(string key) => await BrowserStorage.RemoveAsync(_js, key);

    public async Task CopyTextToClipboard(string text) => await _js.InvokeVoidAsync("pE_Web.clipboard.writeText", text);

    /// <summary>The browser's share sheet; where there is none, the text goes to the clipboard.</summary>
    public async Task ShareText(string title, string text) => await _js.InvokeVoidAsync("pE_Web.share.shareText", title, text);

    /// <summary>A browser saves downloads where the user's settings say, so there is no folder to pick.</summary>
    public Task<string?> DirectoryPicker() => Task.FromResult<string?>(string.Empty);

    /// <summary>A browser download; the directory is ignored.</summary>
    public async Task<ScalarModel> SaveFileNativeAsync(string fileName, Stream content, string directory, string mimeType)
    {
        try
        {
            using var streamRef = new DotNetStreamReference(content, leaveOpen: true);
            await _js.InvokeVoidAsync("pE_Web.download", Path.GetFileName(fileName), streamRef, mimeType);
            return new ScalarModel { out_value_bool = true };
        }
        catch (Exception ex)
        {
            return new ScalarModel { out_err = ex.Message };
        }
    }

    /// <summary>A browser has no native back button; its own back button just navigates.</summary>
    public Task RegisterNativeNavigationAsync<T>(DotNetObjectReference<T>? dotNetRef) where T : class => Task.CompletedTask;

    public async Task NavigateBackAsync() => await _js.InvokeVoidAsync("history.back");

    /// <summary>A page cannot close the browser tab it runs in.</summary>
    public Task ExitAppAsync() => Task.CompletedTask;
}
