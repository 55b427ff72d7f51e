/*
 * Builds a ToastRequest with a new Guid and a UTC timestamp for each Show call and awaits each
 * ShowToastRequested subscriber in order. The four typed methods differ in type and default title,
 * and Error's default duration is 0 where the others default to 5000. ShowCustomAsync passes a
 * RenderFragment instead of a message and lets the caller choose the aria-live mode. With no
 * subscriber no request is built and the call completes at once.
 */
using Microsoft.AspNetCore.Components;
using nortetix.UI.Models;

namespace nortetix.UI.Services;

/// <summary>
/// Turns each Show call into a ToastRequest and raises ShowToastRequested (registered scoped;
/// P11Toast on the page shows the toasts).
/// </summary>
public class ToastService : IToastService
{
    public event Func<ToastRequest, Task> ShowToastRequested;

    public Task ShowInfoAsync(string message, string title = "Information", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd)
        => RaiseAsync(ToastType.Info, title, message, null, durationMs, isDismissible, "polite", position);

    public Task ShowSuccessAsync(string message, string title = "Success", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd)
        => RaiseAsync(ToastType.Success, title, message, null, durationMs, isDismissible, "polite", position);

    public Task ShowWarningAsync(string message, string title = "Warning", int durationMs = 5000, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd)
        => RaiseAsync(ToastType.Warning, title, message, null, durationMs, isDismissible, "polite", position);

    public Task ShowErrorAsync(string message, string title = "Error", int durationMs = 0, bool isDismissible = true, ToastPosition position = ToastPosition.BottomEnd)
        => RaiseAsync(ToastType.Error, title, message, null, durationMs, isDismissible, "polite", position);

    /// <summary>
    /// The custom content is shown with the Info colours.
    /// </summary>
    public Task ShowCustomAsync(RenderFragment content, string title = "Custom Notification", int durationMs = 5000, bool isDismissible = true, string ariaLiveMode = "polite", ToastPosition position = ToastPosition.BottomEnd)
        => RaiseAsync(ToastType.Info, title, string.Empty, content, durationMs, isDismissible, ariaLiveMode, position);

    private async Task RaiseAsync(ToastType type, string title, string message, RenderFragment? content, int durationMs, bool isDismissible, string ariaLiveMode, ToastPosition position)
    {
        // The invocation list is copied before the first await, so a handler that unsubscribes
        // while another is awaited still gets this request, and one that subscribes meanwhile does
        // not.
        var handlers = ShowToastRequested?.GetInvocationList().Cast<Func<ToastRequest, Task>>().ToList();
        if (handlers is null) return;

        var request = new ToastRequest
        {
            Id = Guid.NewGuid(),
            Type = type,
            Title = title,
            Message = message,
            CustomContent = content,
            DurationMs = durationMs,
            IsDismissible = isDismissible,
            AriaLiveMode = ariaLiveMode,
            Timestamp = DateTime.UtcNow,
            Position = position,
        };
        foreach (var handler in handlers)
        {
            await handler(request);
        }
    }
}
