using Microsoft.AspNetCore.Components;

namespace nortetix.UI.Models
{
    /// <summary>
    /// One request to show a toast, raised by IToastService and rendered by P11Toast. Not sealed:
    /// P11Toast extends it with the captured element.
    /// </summary>
    public class ToastRequest
    {
        /// <summary>
        /// Identifies the toast; JS reports it back when the toast has been hidden.
        /// </summary>
        public Guid Id { get; set; }

        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Plain text of the toast; not rendered when CustomContent is set.
        /// </summary>
        public string Message { get; set; } = string.Empty;

        public ToastType Type { get; set; }

        /// <summary>
        /// Display time in milliseconds; 0 keeps the toast until it is dismissed.
        /// </summary>
        public int DurationMs { get; set; }

        /// <summary>
        /// Shows a close button.
        /// </summary>
        public bool IsDismissible { get; set; }

        public RenderFragment? CustomContent { get; set; }

        /// <summary>
        /// Value of aria-live on the toast ("polite" or "assertive").
        /// </summary>
        public string AriaLiveMode { get; set; } = "polite";

        /// <summary>
        /// Time of the request (UTC); the oldest toast is pushed out first.
        /// </summary>
        public DateTime Timestamp { get; set; }

        public ToastPosition Position { get; set; } = ToastPosition.BottomEnd;
    }
}
