/*
 * Declares an empty model class with no fields or behavior.
 */
using pE.Blazor.LanguageSelector;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Utility;

namespace Extensions.Services.AppState {
    public class AppStateModel {
    }
}
