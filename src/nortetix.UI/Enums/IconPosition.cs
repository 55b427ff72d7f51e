namespace nortetix.UI
{
    /// <summary>
    /// Side of an icon or toggle relative to the text of a button or panel header.
    /// </summary>
    public enum IconPosition
    {
        Left,
        Right,
    }
}
