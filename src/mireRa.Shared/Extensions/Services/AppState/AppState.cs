/*
 * Passes the injected service provider to AppStateBase and exposes the inherited behavior as
 * IAppState.
 */
using pE.Services.AppState;
using pE.Services.LabelTranslation;
using pE.Utility;

namespace Extensions.Services.AppState {
    public class AppState(IServiceProvider serviceProvider) : AppStateBase(serviceProvider), IAppState {
    }
}
