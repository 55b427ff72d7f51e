/*
 * Passes the injected service provider to GlobalStateBase and exposes the inherited state handling
 * through IGlobalState, adding no members.
 */
using pE.Blazor.LanguageSelector;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.LabelTranslation;
using pE.Services.Store;

namespace Extensions.Services.GlobalState {
    public class GlobalState(IServiceProvider serviceProvider) : pE.Services.GlobalState.GlobalStateBase(serviceProvider), IGlobalState {
    }
}
