namespace nortetix.UI
{
    /// <summary>
    /// Typographic class of P11Label; a member becomes its name in lower case (H3 gives h3).
    /// </summary>
    public enum LabelTypography
    {
        H1,
        H2,
        H3,
        H4,
        H5,
        H6,
    }
}
