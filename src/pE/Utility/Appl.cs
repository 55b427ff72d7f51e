using pE.Extensions.Services.Appl;

namespace pE.Utility;

/// <summary>
/// Application constants: name, version, texts and the storage keys that carry no application
/// suffix. ApplicationName is also the suffix of every LocalStorageModel key.
/// </summary>
public static class Appl
{
    public const string ApplicationName = "mireRa";
    public const string AppVersion = "1.0.0";
    public const string Company = "samplecodeworks";

    // Translation keys: shown through IAppStateBase.T.
    public const string ApplicationDescription = "To-do lists with tasks, reminders and sharing, kept on the device, in the cloud or both.";
    public const string DefaultErrorText = "An unexpected error has occurred. Please contact support.";

    // Storage keys read and written as they are (AuthenticationForm, AuthenticationCookies).
    public const string StorageLocation = "storagelocation" + ApplicationName;
    public const string OauthToken = "oauthtoken" + ApplicationName;

    /// <summary>
    /// Newest first. An entry with an empty Version continues the entry above it.
    /// </summary>
    public static readonly List<VersionChangeLogModel> VersionChangeLog =
    [
        new() { Version = AppVersion, Date = "2026-12-10", ChangeLog = "First version: to-dos with tasks, reminders, sharing, export and import." },
    ];

    /// <summary>
    /// Font families offered by the accessibility font selector besides the system fonts.
    /// </summary>
    public static readonly List<string> Fonts = ["Arial", "Verdana", "Tahoma", "Georgia", "Times New Roman", "Courier New"];

    /// <summary>
    /// Mime type of a base64 image, told by its first bytes, for a data: URL. Unknown data counts
    /// as JPEG, the format of the stored thumbnails.
    /// </summary>
    public static string DetectMimeFromBase64(string base64)
    {
        if (string.IsNullOrEmpty(base64)) return "image/jpeg";
        if (base64.StartsWith("iVBORw0KGgo")) return "image/png";
        if (base64.StartsWith("R0lGOD")) return "image/gif";
        if (base64.StartsWith("UklGR")) return "image/webp";
        if (base64.StartsWith("Qk")) return "image/bmp";
        if (base64.StartsWith("PHN2Zy") || base64.StartsWith("PD94bWwg")) return "image/svg+xml";
        return "image/jpeg";
    }
}
