namespace pE.Services.AppInitializer;

public interface IAppInitializerBase
{
    /// <summary>
    /// Loads the stored settings into the app state: language (and its texts), direction,
    /// accessibility, storage location; starts watching the connectivity.
    /// </summary>
    Task InitializeAsync();

    /// <summary>Schedules the reminders of the stored to-dos again.</summary>
    Task InitializeLocalNotification();
}
