using pE.Services.Platform;

namespace Extensions.Services.Platform {
    /// <summary>
    /// The device the app runs on. Its members all come from IPlatformBase; Platform serves both
    /// interfaces.
    /// </summary>
    public interface IPlatform : IPlatformBase {
    }
}
