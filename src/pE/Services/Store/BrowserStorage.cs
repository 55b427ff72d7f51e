using Microsoft.JSInterop;

namespace pE.Services.Store;

/// <summary>
/// Key/value settings in the browser's localStorage (pE_Web.storage); a key that is not set reads as null.
/// </summary>
public static class BrowserStorage
{
    public static ValueTask<string?> GetAsync(IJSRuntime js, string key) => js.InvokeAsync<string?>("pE_Web.storage.get", key);

    public static ValueTask SetAsync(IJSRuntime js, string key, string value) => js.InvokeVoidAsync("pE_Web.storage.set", key, value);

    public static ValueTask RemoveAsync(IJSRuntime js, string key) => js.InvokeVoidAsync("pE_Web.storage.remove", key);
}
