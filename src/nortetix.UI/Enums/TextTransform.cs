namespace nortetix.UI
{
    /// <summary>
    /// Text transformation of P11Label; a member becomes text-{name in lower case}.
    /// </summary>
    public enum TextTransform
    {
        Uppercase,
        Lowercase,
        Capitalize,
    }
}
