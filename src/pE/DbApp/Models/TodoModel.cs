using System.Text.Json.Serialization;

namespace pE.DbApp.Models;

/// <summary>
/// A to-do (table Todo). Fields starting with Int__ are not stored: the reads fill some of them
/// (counts, migration and sharing flags, Int__IsEmpty = has no tasks), the screens the others.
/// </summary>
public class TodoModel : ICloneable
{
    public long ID { get; set; }
    public string UnixTS { get; set; } = string.Empty;
    public string? DisplayName { get; set; }
    /// <summary>Ticked = archived.</summary>
    public bool IsChecked { get; set; }
    /// <summary>The tasks as a comma list (new entries only) or as the summary text.</summary>
    public string? Tasks { get; set; }
    public bool IsNotifyActivated { get; set; }
    /// <summary>Reminder time in UTC seconds; 0 = none.</summary>
    public long RecordDateTimeUnix { get; set; }
    /// <summary>One of the four category colours; never null, it is used as a dictionary key.</summary>
    public string CategoryColor { get; set; } = string.Empty;
    public long LastUpdateUnixTS { get; set; }

    /// <summary>
    /// The reminder as local time for the date picker; reads and writes RecordDateTimeUnix.
    /// </summary>
    [JsonIgnore]
    public DateTime? RecordDateTimeUI
    {
        get => RecordDateTimeUnix > 0 ? DateTimeOffset.FromUnixTimeSeconds(RecordDateTimeUnix).LocalDateTime : null;
        set => RecordDateTimeUnix = value.HasValue ? new DateTimeOffset(value.Value).ToUnixTimeSeconds() : 0;
    }

    public bool Int__MigrationToMSSQL { get; set; }
    public bool Int__MigrationToSqLite { get; set; }
    public bool Int__IsSharingFrom { get; set; }
    public bool Int__IsEmpty { get; set; }
    public int Int__CountFilter { get; set; }
    public int Int__CountAll { get; set; }
    public bool Int__IsSharing { get; set; }
    public bool Int__isSpinner_Sharing { get; set; }
    public bool Int__IsEdit { get; set; }
    public bool Int__isSpinner_Edit { get; set; }
    public bool Int__isExpanded { get; set; }
    public bool Int__AddNewTask { get; set; }

    public object Clone() => MemberwiseClone();
}
