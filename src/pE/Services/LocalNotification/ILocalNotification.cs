using pE.Services.SqlClient;

namespace pE.Services.LocalNotification;

/// <summary>
/// Reminders shown by the device at a set time, identified by the to-do's id.
/// </summary>
public interface ILocalNotification
{
    /// <summary>out_value_bool: the user allows notifications.</summary>
    Task<ScalarModel> RequestNotificationPermissionAsync();
    Task ScheduleNotification(string id, string? title, string? body, DateTime time);
    Task RemovePendingNotification(string id);
}
