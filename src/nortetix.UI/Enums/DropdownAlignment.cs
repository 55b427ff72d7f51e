namespace nortetix.UI
{
    /// <summary>
    /// Side of P11Dropdown's toggle that its panel is aligned to. SM_Left/SM_Right apply from the
    /// sm breakpoint on; below it the panel takes the other side.
    /// </summary>
    public enum DropdownAlignment
    {
        Left,
        Right,
        SM_Left,
        SM_Right,
    }
}
