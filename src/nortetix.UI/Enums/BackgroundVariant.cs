namespace nortetix.UI
{
    /// <summary>
    /// Background of P11Label (and of headers that take a surface colour); a member becomes
    /// bg-{name in lower case}.
    /// </summary>
    public enum BackgroundVariant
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
