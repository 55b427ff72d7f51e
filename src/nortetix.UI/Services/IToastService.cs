using nortetix.UI.Models;
using Microsoft.AspNetCore.Components;

namespace nortetix.UI.Services;

/// <summary>
/// Callers only raise requests through ShowToastRequested; with no subscriber attached, nothing is
/// shown, so a host component must subscribe before any Show call matters.
/// </summary>
public interface IToastService
{
    /// <summary>
    /// Event raised when a new toast is requested to be shown.
    /// Subscribers should handle displaying the toast.
    /// </summary>
    event Func<ToastRequest, Task> ShowToastRequested;

    /// <summary>
    /// Shows an informational toast.
    /// </summary>
    /// <param name="message">The content of the toast.</param>
    /// <param name="title">The title of the toast. Defaults to "Information".</param>
    /// <param name="durationMs">Display duration in milliseconds (default: 5000).</param>
    /// <param name="position">The display position. Defaults to "BottomEnd".</param>
    Task ShowInfoAsync(string message, string title = "Information", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd);

    /// <summary>
    /// Shows a success toast.
    /// </summary>
    /// <param name="message">The content of the toast.</param>
    /// <param name="title">The title of the toast. Defaults to "Success".</param>
    /// <param name="durationMs">Display duration in milliseconds (default: 5000).</param>
    /// <param name="position">The display position. Defaults to "BottomEnd".</param>
    Task ShowSuccessAsync(string message, string title = "Success", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd);

    /// <summary>
    /// Shows a warning toast.
    /// </summary>
    /// <param name="message">The content of the toast.</param>
    /// <param name="title">The title of the toast. Defaults to "Warning".</param>
    /// <param name="durationMs">Display duration in milliseconds (default: 5000).</param>
    /// <param name="position">The display position. Defaults to "BottomEnd".</param>
    Task ShowWarningAsync(string message, string title = "Warning", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd);

    /// <summary>
    /// Shows an error toast.
    /// </summary>
    /// <param name="message">The content of the toast.</param>
    /// <param name="title">The title of the toast. Defaults to "Error".</param>
    /// <param name="durationMs">Display duration in milliseconds (default: 0).</param>
    /// <param name="position">The display position. Defaults to "BottomEnd".</param>
    Task ShowErrorAsync(string message, string title = "Error", int durationMs = 0, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd);

    /// <summary>
    /// Shows a custom toast with a dynamic content fragment.
    /// </summary>
    /// <param name="content">The content of the toast as a RenderFragment.</param>
    /// <param name="title">The title of the toast. Defaults to "Custom Notification".</param>
    /// <param name="durationMs">Display duration in milliseconds (default: 5000).</param>
    /// <param name="position">The display position. Defaults to "BottomEnd".</param>
    Task ShowCustomAsync(RenderFragment content, string title = "Custom Notification", int durationMs = 5000, bool isDismissible = true, string ariaLiveMode = "polite", ToastPosition position = ToastPosition.BottomEnd);

} // End of IToastService interface
