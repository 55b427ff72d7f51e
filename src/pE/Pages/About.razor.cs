/*
 * Code-behind for a closable Blazor panel: closing sends false to the parent's visibility binding
 * and then raises the close callback, and the first render queues one extra render.
 */
using Microsoft.AspNetCore.Components;

namespace pE.Pages;

public partial class About : ComponentBase
{
    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }

    [Parameter]
    public EventCallback OnClose { get; set; }

    [Inject]
    private Services.Platform.IPlatformBase _platform { get; set; } = null!;

    [Inject]
    private Services.AppState.IAppStateBase _appState { get; set; } = null!;

    [Parameter]
    public string CssClassModalContent { get; set; } = string.Empty;

    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            // The firstRender guard keeps this to one extra render instead of a render loop.
            StateHasChanged();
        }
    }

    private async Task HandleCancel()
    {
        if (VisibleChanged.HasDelegate)
        {
            // Passes false so that a parent binding Visible sees the panel as hidden.
            await VisibleChanged.InvokeAsync(false);
        }

        if (OnClose.HasDelegate)
        {
            // Runs only after the visibility update has been awaited.
            await OnClose.InvokeAsync();
        }
    }

}
