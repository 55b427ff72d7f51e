/*
 * Declares an empty internal model class with no fields or behavior.
 */
using pE.DbApp.Models;
using mireRa.Shared.Services;
using nortetix.UI;
using pE.Extensions.Services.Appl;
using pE.Services.AppState;
using pE.Services.GlobalState;

namespace Extensions.Services.GlobalState {
    class GlobalStateModel {
    }
}
