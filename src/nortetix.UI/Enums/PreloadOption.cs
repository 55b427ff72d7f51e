namespace nortetix.UI
{
    /// <summary>
    /// Value of the preload attribute of P11MediaPlayerNative (the name in lower case). Metadata
    /// is the default.
    /// </summary>
    public enum PreloadOption
    {
        Metadata,
        Auto,
        None,
    }
}
