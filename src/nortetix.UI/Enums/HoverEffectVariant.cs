namespace nortetix.UI
{
    /// <summary>
    /// Hover effect of P11HoverEffect; it applies to the wrapped element (nortetix-hover-{name in
    /// lower case}).
    /// </summary>
    public enum HoverEffectVariant
    {
        Lift,
        Shadow,
        Interactive,
    }
}
