namespace pE.Utility;

public static class ErrorHelper
{
    /// <summary>
    /// The text appended to an error message box: the message, then where it happened when the
    /// caller names the method and file, e.g. "(Timeout | OnSave | SharingInfo.razor)".
    /// </summary>
    public static string GetErrorContext(string message, string? method = null, string? file = null)
    {
        return "(" + string.Join(" | ", new[] { message, method, file }.Where(x => !string.IsNullOrWhiteSpace(x))) + ")";
    }
}
