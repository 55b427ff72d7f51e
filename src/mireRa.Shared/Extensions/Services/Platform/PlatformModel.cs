/*
 * Declares an empty internal model class with no fields, properties or methods, so it carries no
 * state and takes no part in any call path despite its imports.
 */
using Extensions.Services.AppState;
using nortetix.UI.Services;
using nortetix.UI;
using pE.Blazor;
using pE.Pages;
using pE.Services.GlobalState;
using pE.Services.LabelTranslation;
using pE.Services.Platform;
using pE.Services.Store;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Extensions.Services.Platform;
using pE.Utility;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Forms;

namespace Extensions.Services.Platform {
    class PlatformModel {
    }
}
