namespace nortetix.UI.Services;

/// <summary>
/// Keeps the stack of open layers (pages, modals, message boxes), carries the back/close
/// requests between the native shell and the layers, starts the library script and writes the
/// library's debug log.
/// </summary>
public interface IEventStateService
{
    /// <summary>
    /// Raised once the library script has been initialised by InitializeAsync.
    /// </summary>
    event Action? OnJsReady;

    /// <summary>
    /// Asks the layer with this id to close itself (raised by TryCloseTopLayerAsync).
    /// </summary>
    event Action<Guid>? OnCloseRequested;

    /// <summary>
    /// Raised whenever a layer is registered or unregistered.
    /// </summary>
    event Action? OnStackChanged;

    /// <summary>
    /// Raised when a layer without its own close handling asks for a global back navigation.
    /// </summary>
    event Func<Task>? OnGlobalBackNavigationRequested;

    /// <summary>
    /// Stores the platform and initialises the library script (nortetixUI.init), then raises
    /// OnJsReady.
    /// </summary>
    Task InitializeAsync(NativeDevice device);

    /// <summary>
    /// Switches the debug log of LogDebug/LogDebugAsync (and of the script) on or off.
    /// </summary>
    Task SetDebugModeAsync(bool isDebug);

    /// <summary>
    /// Writes string.Format(format, args) to the console, only in debug mode.
    /// </summary>
    void LogDebug(string source, string format, params object[] args);

    /// <inheritdoc cref="LogDebug"/>
    Task LogDebugAsync(string source, string format, params object[] args);

    /// <summary>
    /// Puts a layer on top of the stack; an id already on the stack is left where it is.
    /// </summary>
    void RegisterLayer(Guid id, UiLayerType type);

    /// <summary>
    /// Removes a layer from the stack; an unknown id is ignored.
    /// </summary>
    void UnregisterLayer(Guid id);

    /// <summary>
    /// Raises OnCloseRequested for the top layer. Returns true when there was a layer, false when
    /// the stack is empty (the caller then handles the back press itself).
    /// </summary>
    Task<bool> TryCloseTopLayerAsync();

    /// <summary>
    /// Raises OnGlobalBackNavigationRequested and awaits its handlers.
    /// </summary>
    Task NotifyGlobalBackNavigationAsync();
}
