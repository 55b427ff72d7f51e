/*
 * Adds nothing of its own: all initialization behavior comes from AppInitializerBase, built with
 * the injected service provider and exposed as IAppInitializer.
 */
using Extensions.Services.AppState;
using Extensions.Services.GlobalState;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.LabelTranslation;

namespace Extensions.Services.AppInitializer {
    public class AppInitializer(IServiceProvider serviceProvider) : AppInitializerBase(serviceProvider), IAppInitializer {
    }
}
