using Microsoft.AspNetCore.Components;

namespace pE.Pages;

/// <summary>
/// The terms of use: a few plain paragraphs, shown in the terms/EULA acceptance on first start.
/// </summary>
public partial class Terms : ComponentBase
{
    /// <summary>
    /// Hides the "Terms" heading, for hosts that show their own (an accordion title).
    /// </summary>
    [Parameter]
    public bool IsHeaderHidden { get; set; }

    [Inject]
    private Services.AppState.IAppStateBase _appState { get; set; } = null!;
}
