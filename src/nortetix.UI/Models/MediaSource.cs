namespace nortetix.UI.Models
{
    /// <summary>
    /// One source element of P11MediaPlayerNative: the media URL and its MIME type.
    /// </summary>
    public class MediaSource
    {
        public string Src { get; set; } = string.Empty;

        /// <summary>
        /// MIME type such as "video/mp4"; null leaves the type attribute out, so the browser
        /// decides.
        /// </summary>
        public string? Type { get; set; }
    }
}
