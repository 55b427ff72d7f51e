/*
 * Renders a language picker as a P11Select built by hand, listing LanguagesModel items keyed by
 * locale code. OnInitializedAsync fills the item list from the Languages parameter, or from
 * TranslationLanguages.AvailableLanguages when that parameter is null or empty.
 * OnParametersSetAsync picks the starting code from app state, then from platform storage, and
 * otherwise uses "EN"; nothing renders until a code is set. A user pick goes through
 * OnChangedLanguage, which switches text direction, can persist the choice, reloads translations
 * and then notifies the parent and app state. Each lifecycle step catches its own exceptions, logs
 * them through app state and shows a message box.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using nortetix.UI.Services;
using nortetix.UI;
using pE.Blazor.LanguageSelector;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.Platform;
using pE.Services.GlobalState;
using pE.Utility;

namespace pE.Pages
{
    public class Language : ComponentBase
    {
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        [Inject] private IGlobalStateBase _globalState { get; set; }
        [Inject] private IAppStateBase _appState { get; set; }
        [Inject] private IPlatformBase _platform { get; set; }
        [Inject] private IDamBase _dam { get; set; }
        [Inject] private IToastService _toastService { get; set; }
        [Inject] private IMessageBoxService _messageBoxService { get; set; }

        /// <summary>
        /// Raised with the new code only after translations have been reloaded for it.
        /// </summary>
        [Parameter] public EventCallback<string> SelectedLanguageChanged { get; set; }
        [Parameter] public List<LanguagesModel> Languages { get; set; } = new();
        [Parameter] public int Width { get; set; } = 100;
        [Parameter] public bool IsWidthInPixel { get; set; } = false;
        /// <summary>
        /// When true, OnChangedLanguage writes both the text direction and the language code to
        /// platform storage.
        /// </summary>
        [Parameter] public bool SaveLocalByChangeLanguage { get; set; } = false;

        /// <summary>
        /// Assigned once in OnInitializedAsync, either to the Languages parameter's list itself or
        /// to a new list, so later changes to the Languages parameter are not picked up.
        /// </summary>
        private List<LanguagesModel> _languages { get; set; }
        /// <summary>
        /// Locale code shown by the select; while null or empty the component renders nothing.
        /// </summary>
        private string _selectedLanguage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor can render while OnParametersSetAsync is still awaiting the storage read, so
            // this guard keeps the select out until a code exists.
            if (string.IsNullOrEmpty(_selectedLanguage))
            {
                return;
            }

            // Items are keyed by LocaleCode, so _selectedLanguage holds a locale code such as
            // "EN", not the display name.
            Expression<Func<LanguagesModel, string>> itemValueExpression = p => p.LocaleCode;
            Expression<Func<LanguagesModel, string>> itemTextExpression = p => p.Language;
            Expression<Func<string>> valueExpression = () => _selectedLanguage;

            // Sequence numbers 0 to 10 are fixed literals so the renderer can match each parameter
            // across renders.
            builder.OpenComponent<P11Select<LanguagesModel, string>>(0);
            builder.AddComponentParameter(1, "Id", "languageSelect");
            // ValueChanged below only stores the code, while the full language switch runs from
            // this OnChanged callback.
            builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<string>(this, value => OnChangedLanguage(value)));
            builder.AddComponentParameter(3, "Items", _languages);
            builder.AddComponentParameter(4, "ItemValueExpression", itemValueExpression);
            builder.AddComponentParameter(5, "ItemTextExpression", itemTextExpression);
            // Both texts pass through T on every render, so after LoadTranslations they appear in
            // the new language on the next render.
            builder.AddComponentParameter(6, "PlaceholderText", _appState.T("Languages"));
            builder.AddComponentParameter(7, "AriaLabel", _appState.T("Select language"));
            builder.AddComponentParameter(8, "Value", _selectedLanguage);
            builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _selectedLanguage = value; }));
            builder.AddComponentParameter(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // A non-empty list is used as is, without copying, so it becomes the select's
                // items directly.
                if (Languages != null && Languages.Count > 0)
                {
                    _languages = Languages;
                    return;
                }

                _languages = new List<LanguagesModel>();
                // Each entry becomes one item, with its key as the locale code and its value as
                // the displayed text.
                foreach (var locale in TranslationLanguages.AvailableLanguages)
                {
                    _languages.Add(new LanguagesModel { LocaleCode = locale.Key, Language = locale.Value });
                }
            }
            catch (Exception ex)
            {
                await _appState.Error($"[Blazor Language.razor] ERROR OnInitialized: {ex.Message}");
                await _messageBoxService.ShowOkAsync(
                    _appState.T("Error"),
                    $"{_appState.T(Appl.DefaultErrorText)} {ErrorHelper.GetErrorContext(ex.Message)}"
                );
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Runs only while no code is set, so later parameter sets from the parent do not
                // overwrite a user's pick.
                if (string.IsNullOrWhiteSpace(_selectedLanguage))
                {
                    if (_appState != null && _appState.HasSelectedLanguage())
                    {
                        _selectedLanguage = _appState.SelectedLanguage;
                    }
                    else
                    {
                        // The key joins the LocalStorage language name with ApplicationName, the
                        // same key OnChangedLanguage writes when SaveLocalByChangeLanguage is
                        // true.
                        var selectedLanguage = await _platform.GetAsync($"{_globalState.LocalStorage.language}{Appl.ApplicationName}");
                        // A read counts as usable only with a non-null result, no out_err and a
                        // non-empty out_value_str.
                        if (selectedLanguage != null && string.IsNullOrEmpty(selectedLanguage.out_err) && !string.IsNullOrEmpty(selectedLanguage.out_value_str))
                        {
                            _selectedLanguage = selectedLanguage.out_value_str;
                        }
                        else
                        {
                            // Only a failed read shows the message box; with nothing stored, or
                            // after the message box, the component falls back to "EN" so the
                            // select can still render.
                            if (selectedLanguage == null || !string.IsNullOrEmpty(selectedLanguage.out_err))
                            {
                                await _messageBoxService.ShowOkAsync(
                                    _appState?.T("Error") ?? "Error",
                                    $"{_appState?.T(Appl.DefaultErrorText)} {(selectedLanguage != null ? selectedLanguage.out_err : "Unknown: Eula")}"
                                );
                            }
                            _selectedLanguage = "EN";
                        }
                    }
                }
            }
            catch (Exception ex) {
                // If an exception lands here, _selectedLanguage keeps its old value, so the next
                // parameter set tries again when it is still empty.
                await _appState.Error($"[Blazor Language.razor] ERROR OnParametersSetAsync: {ex.Message}");
                await _messageBoxService.ShowOkAsync(
                    _appState.T("Error"),
                    $"{_appState.T(Appl.DefaultErrorText)} {ErrorHelper.GetErrorContext(ex.Message)}"
                );
            }
        }

        private async Task OnChangedLanguage(string selectedLanguage)
        {
            await _appState.Log("[Blazor Language.razor] START OnChangedLanguage");

            try
            {
                // Choosing the code app state already holds returns at once, with no direction
                // change, storage write or callback, and also skips the END log at the bottom.
                if (_appState != null && _appState.SelectedLanguage == selectedLanguage)
                {
                    return;
                }

                await _appState.Log($"[Blazor Language.razor] selectedLanguage: {selectedLanguage}");

                // Only "AR" switches to right-to-left; every other code, null included, sets
                // left-to-right in both the pE_Web.setRtl JavaScript call and app state.
                if (selectedLanguage == "AR")
                {
                    await _jsRuntime.InvokeVoidAsync("pE_Web.setRtl", true);
                    _appState.UpdateLtrRtl(LTR_RTL.RTL);

                    // For "AR", a notice is shown and awaited before the landing page refreshes,
                    // with both texts passed through T.
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("ملاحظة مهمة"),
                        _appState.T("هذه النسخة العربية لا تزال قيد التطوير وقد تحتوي على أخطاء، لأن فريقنا لا يضم متحدثين باللغة العربية كلغة أم. يُرجى إبلاغنا بأي مشكلات أو أخطاء – بهذا تساعدنا على التحسين! شكراً لكم.")
                    );

                    _appState.RefreshLandingpage();                    
                }
                else
                {
                    await _jsRuntime.InvokeVoidAsync("pE_Web.setRtl", false);
                    _appState.UpdateLtrRtl(LTR_RTL.LTR);
                    _appState.RefreshLandingpage();
                }

                await _appState.Log($"[Blazor Language.razor] SaveLocalByChangeLanguage: {SaveLocalByChangeLanguage}");
                if (SaveLocalByChangeLanguage)
                {
                    // The stored direction follows the same "AR" rule as the switch above.
                    if (selectedLanguage == "AR")
                    {
                        await _platform.SetAsync($"{_globalState.LocalStorage.ltrrtl}{Appl.ApplicationName}", LTR_RTL.RTL.ToString());
                    }
                    else 
                    {
                        await _platform.SetAsync($"{_globalState.LocalStorage.ltrrtl}{Appl.ApplicationName}", LTR_RTL.LTR.ToString());
                    }
                    // A null selection is stored as "EN".
                    await _platform.SetAsync($"{_globalState.LocalStorage.language}{Appl.ApplicationName}", selectedLanguage ?? "EN");
                }

                if (_appState != null)
                {
                    // Translations load before the field, the parent callback and
                    // LanguageHasChanged, so every later step sees the new language's texts.
                    await _appState.LoadTranslations(true, selectedLanguage ?? "EN");
                }

                _selectedLanguage = selectedLanguage;

                // The accessibility settings take the same "EN" fallback as storage and
                // translations.
                _appState.AccessibilityConfig.SelectedLanguage = selectedLanguage ?? "EN";
                
                await SelectedLanguageChanged.InvokeAsync(selectedLanguage);

                // App state is told last, after the parent's callback has completed.
                _appState.LanguageHasChanged();
            }
            catch (Exception ex)
            {
                // Steps before the failure stay applied, for example a direction switch or a
                // storage write.
                await _appState.Error($"[Blazor Language.razor] ERROR OnChangedLanguage: {ex.Message}");
                await _messageBoxService.ShowOkAsync(
                    _appState.T("Error"),
                    $"{_appState.T(Appl.DefaultErrorText)} {ErrorHelper.GetErrorContext(ex.Message)}"
                );
            }

            // Written after both a completed change and a caught failure.
            await _appState.Log("[Blazor Language.razor] END OnChangedLanguage");
        }
    }
}
