namespace nortetix.UI
{
    /// <summary>
    /// Button a message box was closed with; None when no box could be shown.
    /// </summary>
    public enum MessageBoxResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel,
    }
}
