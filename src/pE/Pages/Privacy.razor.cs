using Microsoft.AspNetCore.Components;

namespace pE.Pages;

/// <summary>
/// The privacy statement: a few plain paragraphs and the support address, shown in About.
/// </summary>
public partial class Privacy : ComponentBase
{
    /// <summary>
    /// Hides the "Privacy" heading, for hosts that show their own (an accordion title).
    /// </summary>
    [Parameter]
    public bool IsHeaderHidden { get; set; }

    [Inject]
    private Services.AppState.IAppStateBase _appState { get; set; } = null!;
}
