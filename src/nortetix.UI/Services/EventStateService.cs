using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace nortetix.UI.Services;

/// <summary>
/// Layer stack, back/close channel, script start and debug log of the library (registered scoped,
/// one object for EventStateService and IEventStateService).
/// </summary>
public class EventStateService : IEventStateService
{
    private readonly IJSRuntime _jsRuntime;
    private readonly List<(Guid Id, UiLayerType Type)> _layers = new();
    private NavigationManager? _navigationManager;
    private NativeDevice _device = NativeDevice.WEB;
    private bool _isDebug;
    private bool _isJsInitialized;

    public EventStateService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public event Action? OnJsReady;
    public event Action<Guid>? OnCloseRequested;
    public event Action? OnStackChanged;
    public event Func<Task>? OnGlobalBackNavigationRequested;

    /// <summary>
    /// Used only when a global back navigation is requested and nobody handles it: the app then
    /// goes to its start page.
    /// </summary>
    public void SetNavigationManager(NavigationManager navigationManager)
    {
        _navigationManager = navigationManager;
    }

    public async Task InitializeAsync(NativeDevice device)
    {
        _device = device;
        try
        {
            // The page loads nortetix.js as a plain script; init stores the platform and debug flag.
            await _jsRuntime.InvokeVoidAsync("nortetixUI.init", _device.ToString(), _isDebug);
            _isJsInitialized = true;
        }
        catch (JSException ex)
        {
            Console.Error.WriteLine($"[nortetix.UI] The library script is not loaded (_content/nortetix.UI/nortetix.js): {ex.Message}");
            return;
        }
        LogDebug(nameof(EventStateService), "Initialized for {0}.", _device);
        OnJsReady?.Invoke();
    }

    public async Task SetDebugModeAsync(bool isDebug)
    {
        _isDebug = isDebug;
        // Before InitializeAsync the flag travels with nortetixUI.init instead.
        if (_isJsInitialized)
        {
            await _jsRuntime.InvokeVoidAsync("nortetixUI.setDebug", isDebug);
        }
    }

    public void LogDebug(string source, string format, params object[] args)
    {
        if (!_isDebug) return;

        string message;
        try
        {
            message = string.Format(format, args);
        }
        catch (FormatException)
        {
            message = format;
        }
        // Arguments a format has no placeholder for are appended, so they are not lost.
        if (args.Length > 0 && !format.Contains('{'))
        {
            message += ": " + string.Join(", ", args);
        }
        Console.WriteLine($"[{source}] {message}");
    }

    public Task LogDebugAsync(string source, string format, params object[] args)
    {
        LogDebug(source, format, args);
        return Task.CompletedTask;
    }

    public void RegisterLayer(Guid id, UiLayerType type)
    {
        if (_layers.Any(l => l.Id == id)) return;

        _layers.Add((id, type));
        LogDebug(nameof(EventStateService), "Layer {0} ({1}) registered; {2} open.", id, type, _layers.Count);
        OnStackChanged?.Invoke();
    }

    public void UnregisterLayer(Guid id)
    {
        if (_layers.RemoveAll(l => l.Id == id) == 0) return;

        LogDebug(nameof(EventStateService), "Layer {0} unregistered; {1} open.", id, _layers.Count);
        OnStackChanged?.Invoke();
    }

    public Task<bool> TryCloseTopLayerAsync()
    {
        if (_layers.Count == 0) return Task.FromResult(false);

        // The layer closes itself and unregisters on dispose; the stack is not changed here.
        var top = _layers[^1];
        LogDebug(nameof(EventStateService), "Close requested for top layer {0} ({1}).", top.Id, top.Type);
        OnCloseRequested?.Invoke(top.Id);
        return Task.FromResult(true);
    }

    public async Task NotifyGlobalBackNavigationAsync()
    {
        var handlers = OnGlobalBackNavigationRequested?.GetInvocationList().Cast<Func<Task>>().ToList();
        if (handlers is null || handlers.Count == 0)
        {
            _navigationManager?.NavigateTo(_navigationManager.BaseUri);
            return;
        }
        foreach (var handler in handlers)
        {
            await handler();
        }
    }
}
