namespace nortetix.UI
{
    /// <summary>
    /// Text alignment of P11Label. None (the default) adds no class, so the alignment is inherited.
    /// </summary>
    public enum HorizontalAlignment
    {
        None,
        Left,
        Center,
        Right,
        Justify,
    }
}
