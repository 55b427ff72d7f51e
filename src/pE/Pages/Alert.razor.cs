using Microsoft.AspNetCore.Components;

namespace pE.Pages;

/// <summary>
/// A Bootstrap alert with an optional title, a close button and a link to the user manual; the
/// to-do list shows one for each pending reminder.
/// </summary>
public partial class Alert : ComponentBase
{
    [Parameter]
    public bool VisibleAlertTitle { get; set; } = true;

    [Parameter]
    public string AlertTitle { get; set; } = string.Empty;

    [Parameter]
    public string AlertText { get; set; } = string.Empty;

    /// <summary>
    /// Shows the close button; closing hides the alert until its title or text changes.
    /// </summary>
    [Parameter]
    public bool ShowCloseButton { get; set; }

    /// <summary>
    /// Shows a button that opens the user manual in the selected language.
    /// </summary>
    [Parameter]
    public bool VisibleDokuButton { get; set; }

    [Inject]
    private Services.AppState.IAppStateBase _appState { get; set; } = null!;

    private bool _isVisible = true;
    private string? _shownTitle;
    private string? _shownText;

    private string DokuUrl => $"https://docs.example/_doc/mirera/mireRaUserGuide_{_appState.SelectedLanguage ?? "EN"}.pdf";

    /// <summary>
    /// A closed alert shows again when it is handed another message: hosts that render a list of
    /// alerts without keys reuse the instances for other entries.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (_shownTitle != AlertTitle || _shownText != AlertText)
        {
            _shownTitle = AlertTitle;
            _shownText = AlertText;
            _isVisible = true;
        }
    }

    private void Close()
    {
        _isVisible = false;
    }
}
