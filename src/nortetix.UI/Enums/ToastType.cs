namespace nortetix.UI
{
    /// <summary>
    /// Kind of a toast; it chooses the text-bg-* colour (Error gives danger).
    /// </summary>
    public enum ToastType
    {
        Info,
        Success,
        Warning,
        Error,
    }
}
