namespace nortetix.UI
{
    /// <summary>
    /// Shadow style of P11ShadowEffect; each member maps to one nortetix-shadow-* class.
    /// </summary>
    public enum ShadowVariant
    {
        Subtle,
        Medium,
        Lifted,
        Inset,
        ColorGlow,
        TopOnly,
        BottomOnly,
        Sharp,
        Ambient,
        Pulse,
        DoubleLayer,
        ZDepth,
        SoftHover,
        Concave,
        FocusRing,
        Neumorphic,
    }
}
