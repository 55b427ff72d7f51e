using pE.Services.AppState;

namespace Extensions.Services.AppState {
    /// <summary>
    /// The app's state. Its members all come from IAppStateBase; AppState serves both interfaces.
    /// </summary>
    public interface IAppState : IAppStateBase {
    }
}
