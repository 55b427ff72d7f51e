namespace nortetix.UI
{
    /// <summary>
    /// Platform look of the native-styled layers (P11OverlayNative, P11PageNative): header layout,
    /// back button and close button.
    /// </summary>
    public enum NativeDevice
    {
        IPHONE,
        ANDROID,
        MAC,
        WEB,
    }
}
