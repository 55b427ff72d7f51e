using Microsoft.AspNetCore.Components;

namespace pE.Pages;

/// <summary>
/// The end user licence agreement: a few plain paragraphs, shown in About and in the terms/EULA
/// acceptance on first start.
/// </summary>
public partial class Eula : ComponentBase
{
    /// <summary>
    /// Hides the "EULA" heading, for hosts that show their own (an accordion title).
    /// </summary>
    [Parameter]
    public bool IsHeaderHidden { get; set; }

    [Inject]
    private Services.AppState.IAppStateBase _appState { get; set; } = null!;
}
