/*
 * Calls the pE_Web.notifications JavaScript functions through IJSRuntime to ask permission,
 * schedule a reminder by id and remove one by id.
 */
using Microsoft.JSInterop;
using pE.Services.SqlClient;

namespace pE.Services.LocalNotification;

/// <summary>
/// Reminders in the browser through the Notification API (pE_Web.notifications); they are shown
/// while the app is open.
/// </summary>
public class WebLocalNotification(IJSRuntime js) : ILocalNotification
{
    public async Task<ScalarModel> RequestNotificationPermissionAsync()
    {
        try
        {
            return new ScalarModel { out_value_bool = await js.InvokeAsync<bool>("pE_Web.notifications.requestPermission") };
        }
        catch (Exception ex)
        {
            // A failed call reports its message in out_err, leaving out_value_bool false, instead
            // of throwing.
            return new ScalarModel { out_err = ex.Message };
        }
    }

    /// <summary>
    /// The time goes to JavaScript as Unix milliseconds; an Unspecified or Local DateTime is read
    /// with the device's local offset.
    /// </summary>
    public async Task ScheduleNotification(string id, string? title, string? body, DateTime time) =>
        await js.InvokeVoidAsync("pE_Web.notifications.schedule", id, title ?? string.Empty, body ?? string.Empty, new DateTimeOffset(time).ToUnixTimeMilliseconds());

    public async Task RemovePendingNotification(string id) => await js.InvokeVoidAsync("pE_Web.notifications.remove", id);
}
