namespace nortetix.UI
{
    /// <summary>
    /// Text colour of P11Label from Bootstrap's theme colours; a member becomes text-{name in
    /// lower case}.
    /// </summary>
    public enum LabelVariant
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info,
        Light,
        Dark,
    }
}
