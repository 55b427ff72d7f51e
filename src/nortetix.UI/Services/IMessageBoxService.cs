using nortetix.UI.Models;

namespace nortetix.UI.Services;

/// <summary>
/// Modal message boxes that return the clicked button. P11MessageBox on the page shows them one
/// after the other; with no P11MessageBox attached, nothing is shown and the calls return at once
/// (None, or null for InputAsync).
/// </summary>
public interface IMessageBoxService
{
    /// <summary>
    /// Raised for each box; the host (P11MessageBox) shows it and closes it with the result.
    /// </summary>
    event Func<MessageBoxRequest, Task>? ShowRequested;

    /// <summary>
    /// A box with one button; returns Ok (also when dismissed).
    /// </summary>
    Task<MessageBoxResult> ShowOkAsync(string title, string bodyMessage, DialogPurpose purpose = DialogPurpose.Normal, string okText = "Ok");

    /// <summary>
    /// A box with Yes and No. Dismissing it (close mark, Escape, back button) gives Cancel when
    /// showCancel is true, otherwise No.
    /// </summary>
    Task<MessageBoxResult> ShowYesNoAsync(string title, string bodyMessage, DialogPurpose purpose, string yesText, string noText, bool showCancel = false);

    /// <summary>
    /// A box with a text field (pre-filled with defaultValue); returns the text on OK and null when
    /// cancelled or dismissed.
    /// </summary>
    Task<string?> InputAsync(string title, string? bodyMessage, string label, string placeholder, string defaultValue, string okText, string cancelText);
}
