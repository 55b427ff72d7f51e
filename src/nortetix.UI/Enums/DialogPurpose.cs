namespace nortetix.UI
{
    /// <summary>
    /// Purpose of a message box; it chooses the icon and colours of P11MessageBox (Error and
    /// Critical give danger).
    /// </summary>
    public enum DialogPurpose
    {
        Normal,
        Info,
        Question,
        Ok,
        Error,
        Critical,
    }
}
