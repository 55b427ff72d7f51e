namespace nortetix.UI
{
    /// <summary>
    /// Kind of element P11MediaPlayerNative renders.
    /// </summary>
    public enum MediaType
    {
        Video,
        Audio,
    }
}
