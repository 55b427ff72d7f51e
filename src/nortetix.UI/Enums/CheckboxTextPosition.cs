namespace nortetix.UI
{
    /// <summary>
    /// Side of the caption relative to the box of P11Checkbox. Right is the default; Left renders
    /// form-check-reverse.
    /// </summary>
    public enum CheckboxTextPosition
    {
        Right,
        Left,
    }
}
