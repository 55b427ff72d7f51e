namespace pE.DbApp.Models;

/// <summary>
/// A task of a to-do (table Tasks). Fields starting with Int__ are not stored.
/// </summary>
public class TasksModel : ICloneable
{
    public long ID { get; set; }
    public string UnixTS { get; set; } = string.Empty;
    public string Todo_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_UnixTS { get; set; } = string.Empty;
    public string? DisplayName { get; set; }
    public bool IsChecked { get; set; }
    public long LastUpdateUnixTS { get; set; }
    /// <summary>Base64 JPEG; the preview loads it on its own (LoadImgJpeg).</summary>
    public string? imgJpeg { get; set; }
    public string? imgJpegThumbnail { get; set; }

    public bool Int__MigrationToMSSQL { get; set; }
    public bool Int__MigrationToSqLite { get; set; }
    public long Int__LastUpdateUnixTSmig { get; set; }
    public bool Int__IsSharingFrom { get; set; }
    public bool Int__isExpanded { get; set; }
    public bool Int__isPreviewOpen { get; set; }

    public object Clone() => MemberwiseClone();
}
