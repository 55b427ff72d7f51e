/*
 * Checks the parts of the app that pE supplies around the data: the language switch and its
 * translations, the accessibility settings and their restore at start, the About page and the help
 * pages, each rendered with the program's service registration. The language goes through the app
 * state, whose T method looks a key up and returns the key itself when no translation exists.
 * Choosing AR switches the layout to right to left and tells the browser through pE_Web.setRtl.
 */
using mireRa.Shared.Pages.Help;
using nortetix.UI.Models;
using pE.Pages;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Utility;

namespace mireRa.Tests;

/// <summary>
/// pE: language, translations, accessibility, About and the help pages, through the program's
/// registration.
/// </summary>
public class FrameworkTests : AppTestContext
{
    private IAppStateBase AppState => Get<IAppStateBase>();

    [Fact]
    public void Language_switch_loads_the_translations_and_AR_turns_the_page_right_to_left()
    {
        var cut = Render<Language>();

        // The select appears only after the component has loaded, so the test waits for it.
        cut.WaitForElement("select").Change("DE");
        cut.WaitForAssertion(() => Assert.Equal("DE", AppState.SelectedLanguage));
        Assert.Equal("Ja", AppState.T("Yes"));
        Assert.Equal(("Konto", "Akzeptieren"), (AppState.T("Account"), AppState.T("Accept")));
        Assert.Equal("A key without a translation", AppState.T("A key without a translation"));
        Assert.Equal(LTR_RTL.LTR, AppState.LtrRtl);

        cut.Find("select").Change("AR");
        cut.WaitForAssertion(() => Assert.Equal(LTR_RTL.RTL, AppState.LtrRtl));
        // The first argument of the last setRtl call is true for right to left.
        Assert.Equal(true, Browser.CallsTo("pE_Web.setRtl").Last()[0]);
        Assert.Equal("AR", AppState.AccessibilityConfig.SelectedLanguage);
    }

    [Fact]
    public async Task Accessibility_stores_language_fonts_and_monochrome_and_the_initializer_restores_them()
    {
        var cut = Render<Accessibility>();
        Click(cut, "button[title=Accessibility]");
        cut.Find("select").Change("DE");
        cut.WaitForAssertion(() => Assert.Equal("Ja", AppState.T("Yes")));
        Click(cut, $"button[title={AppState.T("Increase")}]");
        cut.Find("input[type=checkbox]").Change(true);
        Click(cut, "button", AppState.T("Save"));

        // Saving writes the theme mode, language and direction to local storage, each key suffixed
        // with the application name.
        cut.WaitForAssertion(() => Assert.Equal("MONOCHROME", Browser.LocalStorage["thememode" + Appl.ApplicationName]));
        Assert.Equal("DE", Browser.LocalStorage["language" + Appl.ApplicationName]);
        Assert.Equal("LTR", Browser.LocalStorage["ltrrtl" + Appl.ApplicationName]);

        // The values are reset in memory first, so what holds after InitializeAsync can only come
        // from local storage.
        AppState.AccessibilityConfig.SelectedFontSize = new FontSizeModel();
        AppState.AccessibilityConfig.IsActivatedMonochrome = false;
        await Get<IAppInitializerBase>().InitializeAsync();

        // One Increase step gives a factor of 1.05, compared to three decimals.
        Assert.Equal(1.05, AppState.AccessibilityConfig.SelectedFontSize!.Factor, 3);
        Assert.True(AppState.AccessibilityConfig.IsActivatedMonochrome);
        Assert.Equal("DE", AppState.SelectedLanguage);
    }

    [Fact]
    public void About_lists_the_version_history()
    {
        var cut = Render<About>();

        foreach (var entry in Appl.VersionChangeLog)
        {
            Assert.Contains(entry.ChangeLog, cut.Markup);
            Assert.Contains(entry.Version, cut.Markup);
        }
    }

    [Fact]
    public async Task Help_pages_show_their_text_in_the_chosen_language()
    {
        // Translations are loaded before rendering, so the help page shows the German text; AR
        // then makes the next page render right to left.
        await AppState.LoadTranslations(false, "DE");

        var todo = Render<HelpTodo>();
        todo.WaitForAssertion(() => Assert.Contains("Erstellen eines neuen To-Do-Eintrags", todo.Markup));

        await AppState.LoadTranslations(false, "AR");
        var account = Render<HelpAccount>();
        account.WaitForAssertion(() => Assert.Contains("dir=\"rtl\"", account.Markup));
    }
}
