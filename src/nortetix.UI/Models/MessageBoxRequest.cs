namespace nortetix.UI.Models
{
    /// <summary>
    /// One message box, raised by IMessageBoxService and shown by P11MessageBox. The service
    /// awaits Result, which completes when the host calls Close.
    /// </summary>
    public class MessageBoxRequest
    {
        private readonly TaskCompletionSource<MessageBoxResult> _result = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Guid Id { get; } = Guid.NewGuid();
        public string Title { get; set; } = string.Empty;
        public string? BodyMessage { get; set; }
        public DialogPurpose Purpose { get; set; }

        /// <summary>
        /// Buttons from left to right with their captions.
        /// </summary>
        public List<(MessageBoxResult Result, string Text)> Buttons { get; } = new();

        /// <summary>
        /// Result given when the box is dismissed (Escape, back button) instead of clicked.
        /// </summary>
        public MessageBoxResult DismissResult { get; set; }

        /// <summary>
        /// True for an input box: a text field with InputLabel/InputPlaceholder is shown and
        /// InputValue holds its text.
        /// </summary>
        public bool IsInput { get; set; }
        public string? InputLabel { get; set; }
        public string? InputPlaceholder { get; set; }
        public string? InputValue { get; set; }

        public Task<MessageBoxResult> Result => _result.Task;

        /// <summary>
        /// Completes Result; later calls are ignored.
        /// </summary>
        public void Close(MessageBoxResult result) => _result.TrySetResult(result);
    }
}
