namespace nortetix.UI
{
    /// <summary>
    /// Layout direction of a group of controls. Horizontal is the default; Vertical stacks them
    /// (flex-column).
    /// </summary>
    public enum ButtonOrientation
    {
        Horizontal,
        Vertical,
    }
}
