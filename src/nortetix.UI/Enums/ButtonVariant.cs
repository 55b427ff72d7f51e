namespace nortetix.UI
{
    /// <summary>
    /// Colour or fill style of a button: Bootstrap's theme colours, their outline forms, and the
    /// fill styles Solid, Outline and Filled; None asks for no variant.
    /// </summary>
    public enum ButtonVariant
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Light,
        Dark,
        OutlineSuccess,
        OutlineDanger,
        OutlineWarning,
        OutlineDark,
        Solid,
        Outline,
        Filled,
        None,
    }
}
