using pE.Services.AppInitializer;

namespace Extensions.Services.AppInitializer {
    /// <summary>
    /// The startup initializer. Its members all come from IAppInitializerBase; AppInitializer
    /// serves both interfaces.
    /// </summary>
    public interface IAppInitializer : IAppInitializerBase {
    }
}
