/*
 * Builds a MessageBoxRequest for each kind of box, holding its buttons and the result that a
 * dismissal gives, and hands it to each ShowRequested subscriber in turn. After the handlers have
 * run, ShowAsync awaits request.Result, which completes when the host closes the box, so the
 * caller's task spans the time the box is open. With no subscriber, the request is written to
 * standard error and None is returned at once.
 */
using nortetix.UI.Models;

namespace nortetix.UI.Services;

/// <summary>
/// Turns each call into a MessageBoxRequest, raises ShowRequested and awaits the request's
/// result (registered scoped).
/// </summary>
public class MessageBoxService : IMessageBoxService
{
    public event Func<MessageBoxRequest, Task>? ShowRequested;

    public Task<MessageBoxResult> ShowOkAsync(string title, string bodyMessage, DialogPurpose purpose = DialogPurpose.Normal, string okText = "Ok")
    {
        // With DismissResult set to Ok, dismissing the box gives the same result as its only
        // button.
        var request = new MessageBoxRequest { Title = title, BodyMessage = bodyMessage, Purpose = purpose, DismissResult = MessageBoxResult.Ok };
        request.Buttons.Add((MessageBoxResult.Ok, okText));
        return ShowAsync(request);
    }

    public Task<MessageBoxResult> ShowYesNoAsync(string title, string bodyMessage, DialogPurpose purpose, string yesText, string noText, bool showCancel = false)
    {
        var request = new MessageBoxRequest { Title = title, BodyMessage = bodyMessage, Purpose = purpose };
        request.Buttons.Add((MessageBoxResult.Yes, yesText));
        request.Buttons.Add((MessageBoxResult.No, noText));
        // No caption is passed for Cancel: the close mark of the header (and Escape, the back
        // button) gives Cancel when it is asked for, otherwise No.
        request.DismissResult = showCancel ? MessageBoxResult.Cancel : MessageBoxResult.No;
        return ShowAsync(request);
    }

    public async Task<string?> InputAsync(string title, string? bodyMessage, string label, string placeholder, string defaultValue, string okText, string cancelText)
    {
        var request = new MessageBoxRequest
        {
            Title = title,
            BodyMessage = bodyMessage,
            Purpose = DialogPurpose.Normal,
            IsInput = true,
            InputLabel = label,
            InputPlaceholder = placeholder,
            InputValue = defaultValue,
            DismissResult = MessageBoxResult.Cancel,
        };
        request.Buttons.Add((MessageBoxResult.Ok, okText));
        request.Buttons.Add((MessageBoxResult.Cancel, cancelText));
        // InputValue is read after the box has closed, so the caller gets what the host wrote into
        // it, not necessarily defaultValue. Cancel or a dismissal gives null.
        return await ShowAsync(request) == MessageBoxResult.Ok ? request.InputValue : null;
    }

    private async Task<MessageBoxResult> ShowAsync(MessageBoxRequest request)
    {
        // The invocation list is copied before anything is awaited, so subscribers added or
        // removed while a box is open do not change this call.
        var handlers = ShowRequested?.GetInvocationList().Cast<Func<MessageBoxRequest, Task>>().ToList();
        if (handlers is null || handlers.Count == 0)
        {
            Console.Error.WriteLine($"[nortetix.UI] No P11MessageBox on the page; message box not shown: {request.Title}: {request.BodyMessage}");
            return MessageBoxResult.None;
        }
        foreach (var handler in handlers)
        {
            await handler(request);
        }
        return await request.Result;
    }
}
