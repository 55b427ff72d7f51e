namespace nortetix.UI
{
    /// <summary>
    /// Size step of a control (e.g. nortetix-size-small/-medium/-large on P11ShadowEffect).
    /// </summary>
    public enum Size
    {
        Small,
        Medium,
        Large,
    }
}
