/*
 * Brings the app state in line with the settings the device stored, falling back to the current
 * defaults whenever a value is missing or unreadable. InitializeAsync reads each setting through
 * the platform storage and applies the language, text direction, accessibility settings and
 * storage location. It then hooks the browser's connectivity watch to the app state and only after
 * that flags the app as initialized. InitializeLocalNotification is a separate step that reads the
 * pending reminders of the user in _appState.UnixTS.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using pE.DbApp.Models;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.LocalNotification;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Utility;

namespace pE.Services.AppInitializer;

public class AppInitializerBase(IServiceProvider serviceProvider) : IAppInitializerBase
{
    private readonly IAppStateBase _appState = serviceProvider.GetRequiredService<IAppStateBase>();
    private readonly IGlobalStateBase _globalState = serviceProvider.GetRequiredService<IGlobalStateBase>();
    private readonly IPlatformBase _platform = serviceProvider.GetRequiredService<IPlatformBase>();
    private readonly IJSRuntime _js = serviceProvider.GetRequiredService<IJSRuntime>();
    private DotNetObjectReference<IAppStateBase>? _appStateRef;

    public async Task InitializeAsync()
    {
        LocalStorageModel keys = _globalState.LocalStorage;
        AccessibilityConfigModel config = _appState.AccessibilityConfig;

        // Translations load before the direction is chosen, because the language also sets the
        // default direction: "AR" with no stored direction gives RTL.
        string language = await GetStoredAsync(keys.language) ?? "EN";
        await _appState.LoadTranslations(false, language);
        config.SelectedLanguage = language;

        string direction = await GetStoredAsync(keys.ltrrtl) ?? (language == "AR" ? nameof(LTR_RTL.RTL) : nameof(LTR_RTL.LTR));
        // Any stored text other than "RTL" counts as LTR.
        LTR_RTL ltrRtl = direction == nameof(LTR_RTL.RTL) ? LTR_RTL.RTL : LTR_RTL.LTR;
        _appState.UpdateLtrRtl(ltrRtl);
        await _js.InvokeVoidAsync("pE_Web.setRtl", ltrRtl == LTR_RTL.RTL);

        // Written by the Accessibility page; the numbers with the culture's decimal separator.
        config.SelectedFontFamily = await GetStoredAsync(keys.fontfamily) ?? config.SelectedFontFamily;
        // A font size or weight whose JSON fails to parse keeps the current setting instead of
        // stopping the start-up.
        config.SelectedFontSize = ParseJson(await GetStoredAsync(keys.fontsize), JsonContext.Default.FontSizeModel) ?? config.SelectedFontSize;
        config.SelectedFontWeight = ParseJson(await GetStoredAsync(keys.fontweight), JsonContext.Default.FontWeightModel) ?? config.SelectedFontWeight;
        config.SelectedSpacingValue = ParseNumber(await GetStoredAsync(keys.fontspacing)) ?? config.SelectedSpacingValue;
        config.SelectedLineHeightValue = ParseNumber(await GetStoredAsync(keys.fontlineheight)) ?? config.SelectedLineHeightValue;
        // This compares against the enum's name, and nothing stored gives false, so monochrome is
        // on only when it was stored.
        config.IsActivatedMonochrome = await GetStoredAsync(keys.thememode) == nameof(THEMEMODE.MONOCHROME);

        // Stored as the enum's number; nothing stored keeps the default (device and cloud).
        var storageLocation = await _platform.GetAsync(Appl.StorageLocation);
        // This value is read without the ApplicationName suffix GetStoredAsync adds.
        // Enum.IsDefined rejects numbers outside STORAGE_LOCATION, so a stray value also keeps the
        // default.
        if (int.TryParse(storageLocation.out_value_str, out int location) && Enum.IsDefined(typeof(STORAGE_LOCATION), location))
        {
            _appState.UpdateStorageLocation((STORAGE_LOCATION)location);
        }

        // The ??= keeps a single reference if InitializeAsync runs again, so the JavaScript side
        // is handed the same object.
        _appStateRef ??= DotNetObjectReference.Create(_appState);
        await _js.InvokeVoidAsync("pE_Web.connectivity.watch", _appStateRef);

        // This is set last, so the flag turns true only after every setting above has been
        // applied.
        _appState.UpdateIsAppInitialized(true);
    }

    /// <summary>
    /// Schedules again every reminder still ahead, as storage holds them (the device forgets its
    /// schedule when the app closes).
    /// </summary>
    public async Task InitializeLocalNotification()
    {
        var notification = serviceProvider.GetService<ILocalNotification>();
        var dam = serviceProvider.GetService<IDamBase>();
        // Both services come from GetService, so either may be missing; in that case nothing is
        // scheduled.
        if (notification == null || dam == null) { return; }

        var pending = await dam.ReadData<TodoModel>(new Dictionary<string, string>
        {
            { "@Case_", "SelectNotifyPending>>Todo" },
            { "@AuthUsers_UnixTS", _appState.UnixTS },
            { "@RecordDateTimeUnix", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() }
        });
        // Permission is asked only when there is something to schedule; a missing or empty list,
        // or a denied request, ends here.
        if (pending.out_list is not { Count: > 0 } || !(await notification.RequestNotificationPermissionAsync()).out_value_bool) { return; }
        foreach (var todo in pending.out_list)
        {
            // RecordDateTimeUI turns the stored UTC seconds into local time for scheduling.
            await notification.ScheduleNotification(todo.UnixTS, todo.DisplayName, todo.Tasks, todo.RecordDateTimeUI!.Value);
        }
    }

    /// <summary>The setting stored under prefix + ApplicationName; null when unset or unreadable.</summary>
    private async Task<string?> GetStoredAsync(string prefix)
    {
        var result = await _platform.GetAsync(prefix + Appl.ApplicationName);
        // An error and an empty value both count as unset.
        return string.IsNullOrEmpty(result.out_err) && !string.IsNullOrEmpty(result.out_value_str) ? result.out_value_str : null;
    }

    private static T? ParseJson<T>(string? json, JsonTypeInfo<T> typeInfo) where T : class
    {
        try
        {
            // A null value returns null without calling the deserializer.
            return json == null ? null : JsonSerializer.Deserialize(json, typeInfo);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// The current culture is tried first, then the invariant one. Under de-DE, "1,5" parses as 1.5
    /// on the first try, and "1.5" fails there but gives 1.5 on the second; text that fails both
    /// gives null.
    /// </summary>
    private static double? ParseNumber(string? text) =>
        double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value)
        || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : null;
}
