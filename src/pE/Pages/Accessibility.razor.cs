/*
 * Code-behind for an accessibility dropdown that stores the user's language, font and monochrome
 * choices. It subscribes to the app state's language-change event on initialization so translated
 * text re-renders, and unsubscribes on disposal. Parameters choose which settings are shown and
 * style the button and panel, and OnParametersSet copies an optional Alignment over the default.
 * Saving reads the current selections from _appState.AccessibilityConfig and writes each to
 * platform storage under a key made of a LocalStorage name plus the application name. It then
 * shows a toast, closes the dropdown and invokes OnClickSave.
 */
using Microsoft.AspNetCore.Components;
using nortetix.UI;
using nortetix.UI.Models;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.GlobalState;
using pE.Services.Platform;
using pE.Utility;
using System.Text.Json;

namespace pE.Pages;

public partial class Accessibility : ComponentBase, IDisposable
{
    #region Injects
    [Inject] private IGlobalStateBase _globalState { get; set; } = default!;
    [Inject] private IAppStateBase _appState { get; set; } = default!;
    [Inject] protected IPlatformBase _platform { get; set; } = default!;
    [Inject] IMessageBoxService _messageBoxService { get; set; } = default!;
    [Inject] IToastService _toastService { get; set; } = default!;
    #endregion Injects

    #region Parameter
    [Parameter] public int MinWidth { get; set; } = 200;
    [Parameter] public string CssClass { get; set; } = "mt-0";
    [Parameter] public string StylePanel { get; set; } = "margin-top: -10px;";
    [Parameter] public EventCallback OnClickSave { get; set; }

    [Parameter] public string ButtonIconClass { get; set; } = "bi bi-universal-access";
    [Parameter] public string ButtonText { get; set; } = string.Empty;

    [Parameter] public string CssClassDropdownContent { get; set; } = "d-flex flex-column gap-2";

    [Parameter] public bool VisibleLanguage { get; set; } = true;
    [Parameter] public bool VisibleFontFamily { get; set; } = true;
    [Parameter] public bool VisibleFontSize { get; set; } = true;
    [Parameter] public bool VisibleFontWeight { get; set; } = true;
    [Parameter] public bool VisibleFontSpacing { get; set; } = true;
    [Parameter] public bool VisibleFontLineheight { get; set; } = true;
    [Parameter] public bool VisibleMonoMode { get; set; } = true;
    [Parameter] public DropdownAlignment? Alignment { get; set; }
    [Parameter] public ButtonOrientation ButtonOrientationMonoMode { get; set; } = ButtonOrientation.Horizontal;

    [Parameter] public Size ButtonSizeDropdown { get; set; } = Size.Large;
    [Parameter] public ButtonVariant ButtonVariantDropdown { get; set; }
    [Parameter] public bool ClearCurrentCssThemeMonoMode { get; set; }
    [Parameter] public bool HideColorsSelectionMonoMode { get; set; }
    [Parameter] public bool UseCssDefaultMonoMode { get; set; }
    [Parameter] public int GapSizeMonoMode { get; set; } = 3;
    [Parameter] public Size ButtonSize { get; set; }
    /// <summary>
    /// Stays SM_Right unless the Alignment parameter carries a value.
    /// </summary>
    private DropdownAlignment alignment = DropdownAlignment.SM_Right;
    /// <summary>
    /// Set true for the duration of a save and reset on both the success and the exception path.
    /// </summary>
    private bool isSaving = false;
    #endregion Parameter

    #region OnInitialized
    protected override void OnInitialized()
    {
        if (_appState != null)
        {
            // Must be paired with the unsubscribe in Dispose, or the app state keeps a reference
            // to this component after it is gone.
            _appState.OnLanguageHasChanged += HandleStateChange;
        }
    }
    public void Dispose()
    {
        if (_appState != null)
        {
            _appState.OnLanguageHasChanged -= HandleStateChange;
        }
    }
    #endregion OnInitialized

    #region OnParameterSet
    protected override void OnParametersSet()
    {
        // A null Alignment leaves the field unchanged, so after a value has been set, passing null
        // later does not restore SM_Right.
        if (Alignment.HasValue)
        {
            alignment = Alignment.Value;

        }
    }
    #endregion OnParameterSet


    #region HandleStateChange
    private void HandleStateChange()
    {
        // InvokeAsync marshals the re-render onto the renderer's context, since the event may be
        // raised from elsewhere.
        InvokeAsync(StateHasChanged);
        _appState.Log("[Blazor Accessibility.razor] HandleStateChange, _appState.T(Save)", AppLogLevel.Log, _appState.T("Save"), false);
    }
    #endregion HandleStateChange


    private async Task OnSaveAccessibility()
    {
        try
        {
            isSaving = true;
            // Yields briefly so the render showing isSaving happens before the storage writes
            // begin.
            await Task.Delay(100);
            StateHasChanged();


            // Language is skipped when blank, and text direction is written only together with it:
            // "AR" stores RTL, and every other code stores LTR.
            if (!string.IsNullOrWhiteSpace(_appState.AccessibilityConfig.SelectedLanguage))
            {
                await _platform.SetAsync($"{_globalState.LocalStorage.language}{Appl.ApplicationName}", _appState.AccessibilityConfig.SelectedLanguage);

                if (_appState.AccessibilityConfig.SelectedLanguage == "AR")
                {
                    await _platform.SetAsync($"{_globalState.LocalStorage.ltrrtl}{Appl.ApplicationName}", LTR_RTL.RTL.ToString());
                }
                else
                {
                    await _platform.SetAsync($"{_globalState.LocalStorage.ltrrtl}{Appl.ApplicationName}", LTR_RTL.LTR.ToString());
                }
            }
            if (!string.IsNullOrWhiteSpace(_appState.AccessibilityConfig.SelectedFontFamily))
            {
                await _platform.SetAsync($"{_globalState.LocalStorage.fontfamily}{Appl.ApplicationName}", _appState.AccessibilityConfig.SelectedFontFamily);
            }
            // Font size and weight are stored as JSON through the source-generated JsonContext; a
            // null selection leaves whatever value was stored before.
            if (_appState.AccessibilityConfig.SelectedFontSize != null)
            {
                string json = JsonSerializer.Serialize(_appState.AccessibilityConfig.SelectedFontSize, JsonContext.Default.FontSizeModel);
                await _platform.SetAsync($"{_globalState.LocalStorage.fontsize}{Appl.ApplicationName}", json);
            }
            if (_appState.AccessibilityConfig.SelectedFontWeight != null)
            {
                string json = JsonSerializer.Serialize(_appState.AccessibilityConfig.SelectedFontWeight, JsonContext.Default.FontWeightModel);
                await _platform.SetAsync($"{_globalState.LocalStorage.fontweight}{Appl.ApplicationName}", json);
            }

            // Spacing, line height and theme mode are written on every save; the monochrome flag
            // maps to MONOCHROME when true and DEFAULT when false.
            await _platform.SetAsync($"{_globalState.LocalStorage.fontspacing}{Appl.ApplicationName}", _appState.AccessibilityConfig.SelectedSpacingValue.ToString());
            await _platform.SetAsync($"{_globalState.LocalStorage.fontlineheight}{Appl.ApplicationName}", _appState.AccessibilityConfig.SelectedLineHeightValue.ToString());
            await _platform.SetAsync($"{_globalState.LocalStorage.thememode}{Appl.ApplicationName}", _appState.AccessibilityConfig.IsActivatedMonochrome ? THEMEMODE.MONOCHROME.ToString() : THEMEMODE.DEFAULT.ToString());

            // The toast is awaited before the dropdown is closed and isSaving is cleared.
            await _toastService.ShowSuccessAsync(_appState.T("Data has been successfully saved."), _appState.T("Success"), 2000, true, ToastPosition.BottomStart);
            _appState.AccessibilityConfig.IsOpenDropdownAccessibility = false;
            isSaving = false;
            StateHasChanged();
            // Raised only after every write succeeded; the catch path never reaches it.
            if (OnClickSave.HasDelegate)
            {
                await OnClickSave.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            // Writes completed before the exception stay stored, the dropdown stays open, and the
            // message combines the translated default error text with context built from the
            // exception message and this method's name.
            isSaving = false;
            await _messageBoxService.ShowOkAsync(title: _appState.T("Error"), bodyMessage: _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(ex.Message, nameof(OnSaveAccessibility)));
        }
    }
}
