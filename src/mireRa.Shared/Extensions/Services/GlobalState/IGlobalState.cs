using pE.Services.GlobalState;

namespace Extensions.Services.GlobalState {
    /// <summary>
    /// The app-wide state. Its members all come from IGlobalStateBase; GlobalState serves both
    /// interfaces.
    /// </summary>
    public interface IGlobalState : IGlobalStateBase {
    }
}
