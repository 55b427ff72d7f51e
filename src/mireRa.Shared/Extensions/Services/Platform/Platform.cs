using pE.Services.Platform;

namespace Extensions.Services.Platform {
    /// <summary>
    /// The platform of the web app: the browser implementation of PlatformBase.
    /// </summary>
    public class Platform(IServiceProvider serviceProvider) : PlatformBase(serviceProvider), IPlatform {
    }
}
