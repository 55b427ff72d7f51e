/*
 * Renders the nortetix.UI components in the app's test context and checks their markup, two-way
 * binding, events and shared services. Several tests render CallerMarkup, a page that wires the
 * components together, and read bound values back from its instance; the others render one
 * component with explicit parameters. Three services link components beyond their markup. The
 * event state service keeps a stack of open layers that TryCloseTopLayerAsync closes from the top,
 * the message box service queues boxes for a rendered P11MessageBox host, and the theme service
 * collects the CSS variables the font and colour controls produce. The last test scans the app's
 * source for hand-built render trees and checks each name passed to a P11 component against that
 * component's properties.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using nortetix.UI;
using nortetix.UI.Services;

namespace mireRa.Tests;

public class NortetixUIComponentTests : AppTestContext
{
    private IEventStateService Events => Services.GetRequiredService<IEventStateService>();
    private IMessageBoxService Boxes => Services.GetRequiredService<IMessageBoxService>();
    /// <summary>
    /// Joins every scoped CSS block the theme service would render, so an assertion can look for a
    /// variable anywhere in it.
    /// </summary>
    private string ThemeCss => string.Concat(Services.GetRequiredService<IThemeService>().GetRenderableScopedBlocks());

    // --- Buttons -------------------------------------------------------------------------------

    [Fact]
    public void Button_renders_variant_size_and_icon_before_its_text()
    {
        var cut = Render<P11Button>(ps => ps
            .Add(p => p.Text, "Logout")
            .Add(p => p.ButtonVariant, ButtonVariant.OutlineDanger)
            .Add(p => p.Size, Size.Small)
            .Add(p => p.IconClass, "bi bi-box-arrow-right")
            .Add(p => p.CssClass, "flex-fill"));

        var button = cut.Find("button");
        // The classes come in a fixed order: base class, variant, size, then the caller's
        // CssClass; OutlineDanger gives btn-outline-danger and Small gives btn-sm.
        Assert.Equal("btn btn-outline-danger btn-sm flex-fill", button.ClassName);
        // The icon comes first and is hidden from assistive technology, and the text follows in a
        // span with a left margin.
        Assert.Equal("<i class=\"bi bi-box-arrow-right\" aria-hidden=\"true\"></i><span class=\"ms-1\">Logout</span>", button.InnerHtml);
    }

    [Fact]
    public void Button_follows_IsDisabled_and_raises_OnClick()
    {
        // In CallerMarkup the Export button stays disabled until a table is chosen in the large
        // select.
        var cut = Render<CallerMarkup>();
        var export = () => cut.FindAll("button").Single(b => b.TextContent == "Export");

        Assert.True(export().HasAttribute("disabled"));
        cut.Find("select.form-select-lg").Change("t1");
        export().Click();

        // Exports counts the clicks the page has handled, so one click after enabling gives 1.
        Assert.Equal(1, cut.Instance.Exports);
    }

    [Fact]
    public void Loading_button_is_disabled_and_shows_a_spinner_instead_of_its_icon()
    {
        // IsLoading disables the button, marks it aria-busy and shows a spinner where the icon
        // would be.
        var cut = Render<P11Button>(ps => ps.Add(p => p.Text, "Save").Add(p => p.IconClass, "bi bi-save").Add(p => p.IsLoading, true));

        var button = cut.Find("button");
        Assert.True(button.HasAttribute("disabled"));
        Assert.Equal("true", button.GetAttribute("aria-busy"));
        Assert.NotNull(button.QuerySelector(".spinner-border"));
        Assert.Null(button.QuerySelector("i"));
    }

    [Fact]
    public void Button_without_text_or_aria_label_shows_a_development_warning()
    {
        var cut = Render<P11Button>(ps => ps.Add(p => p.IconClass, "bi bi-trash"));

        // With neither Text nor AriaLabel the button has no accessible name, and the component
        // renders an alert naming both parameters.
        Assert.Contains("neither a 'Text' nor an 'AriaLabel'", cut.Find(".alert-danger").TextContent);
    }

    [Fact]
    public void Clickable_label_answers_Enter_unless_disabled()
    {
        var clicks = 0;
        // An OnClick handler makes the label a role=button element that reacts to keys.
        var cut = Render<P11Label>(ps => ps.Add(p => p.Text, "Milk").Add(p => p.OnClick, () => clicks++));
        cut.Find("[role=button]").KeyDown(new KeyboardEventArgs { Key = "Enter" });
        Assert.Equal(1, clicks);

        // Once Disabled is set, neither Enter nor Space raises OnClick, so the count stays 1.
        cut.Render(ps => ps.Add(p => p.Disabled, true));
        cut.Find("[role=button]").KeyDown(new KeyboardEventArgs { Key = "Enter" });
        cut.Find("[role=button]").KeyDown(new KeyboardEventArgs { Key = " " });
        Assert.Equal(1, clicks);
    }

    // --- Radio groups ------------------------------------------------------------------------------

    [Fact]
    public void ButtonRadio_checks_the_bound_option_and_binds_the_clicked_one()
    {
        var cut = Render<CallerMarkup>();
        var radios = () => cut.FindAll("input.btn-check");

        // The first option starts checked because the page's bound value matches it.
        Assert.Equal(new[] { true, false }, radios().Select(r => r.HasAttribute("checked")));
        Assert.Equal("btn btn-outline-primary flex-fill", cut.FindAll("label.btn")[0].ClassName);

        // Changing the second input writes its value to the page's bound property and moves the
        // checked state to it.
        radios()[1].Change(true);

        Assert.Equal("import", cut.Instance.SelectedAction);
        Assert.Equal(new[] { false, true }, radios().Select(r => r.HasAttribute("checked")));
    }

    [Fact]
    public void ButtonRadio_option_variant_overrides_the_group_and_an_icon_only_option_shows_its_name_as_tooltip()
    {
        string? picked = null;
        // The group sets Danger and Small. The first option overrides the variant with Dark, has
        // only an icon and an AriaLabel, and passes a style through its unmatched attributes.
        var cut = Render<P11ButtonRadio<string>>(ps => ps
            .Add(p => p.Value, "all")
            .Add(p => p.ValueChanged, v => picked = v)
            .Add(p => p.Label, "Category")
            .Add(p => p.ButtonVariant, ButtonVariant.Danger)
            .Add(p => p.ButtonSize, Size.Small)
            .AddChildContent<P11ButtonRadioOption<string>>(o => o
                .Add(p => p.Value, "all").Add(p => p.AriaLabel, "All").Add(p => p.IconClass, "bi bi-stack")
                .Add(p => p.Variant, (ButtonVariant?)ButtonVariant.Dark).AddUnmatched("style", "width: 120px;"))
            .AddChildContent<P11ButtonRadioOption<string>>(o => o
                .Add(p => p.Value, "urgent").Add(p => p.Text, "Urgent").Add(p => p.IconClass, "bi bi-clock")));

        var labels = cut.FindAll("label.btn");
        // Radio labels use the outline form of the variant: the option's Dark gives
        // btn-outline-dark, and the group's Danger gives btn-outline-danger on the second label.
        Assert.Equal("btn btn-outline-dark btn-sm", labels[0].ClassName);
        // An icon-only option shows its AriaLabel as a tooltip title.
        Assert.Equal("All", labels[0].GetAttribute("title"));
        Assert.Equal("width: 120px;", labels[0].GetAttribute("style"));
        Assert.Equal("btn btn-outline-danger btn-sm", labels[1].ClassName);
        // With text present the icon gets a right margin and comes before the text inside the
        // label.
        Assert.Equal("<i class=\"bi bi-clock me-1\" aria-hidden=\"true\"></i>Urgent", labels[1].InnerHtml);
        // The group is labelled by reference: the aria-labelledby of the role=group element points
        // at the element that holds the group's Label.
        Assert.Equal("Category", cut.Find($"[id='{cut.Find("[role=group]").GetAttribute("aria-labelledby")}']").TextContent);

        cut.FindAll("input.btn-check")[1].Change(true);

        Assert.Equal("urgent", picked);
    }

    [Fact]
    public void Radio_names_its_inputs_and_binds_the_clicked_option()
    {
        var cut = Render<CallerMarkup>();
        var radios = () => cut.FindAll("input.form-check-input");

        // All inputs share one name, so the browser treats them as a single radio group.
        Assert.All(radios(), r => Assert.Equal("CSVdelimiterRadio", r.GetAttribute("name")));
        Assert.Equal(new[] { "Semicolon(;)", "Comma(,)" }, cut.FindAll(".form-check-label").Select(l => l.TextContent));

        radios()[1].Change(true);

        // Choosing the second option sets the page's bound separator to a comma.
        Assert.Equal(",", cut.Instance.SelectedSeparator);
        Assert.Equal(new[] { false, true }, radios().Select(r => r.HasAttribute("checked")));
    }

    // --- Form fields -------------------------------------------------------------------------------

    [Fact]
    public void Select_lists_a_placeholder_and_the_items_and_binds_the_chosen_value()
    {
        var cut = Render<CallerMarkup>();
        var options = cut.Find("select.form-select-lg").QuerySelectorAll("option");

        // The placeholder is an option with an empty value placed before the items, and it is
        // disabled.
        Assert.Equal(new[] { "", "t1", "t2" }, options.Select(o => o.GetAttribute("value")));
        Assert.Equal(new[] { "-- Please select --", "Todo", "Tasks" }, options.Select(o => o.TextContent));
        Assert.True(options[0].HasAttribute("disabled"));

        cut.Find("select.form-select-lg").Change("t2");

        Assert.Equal("t2", cut.Instance.SelectedTable);
    }

    [Fact]
    public void Select_with_option_children_raises_ValueChanged_then_OnChanged()
    {
        var log = new List<string>();
        // The options come from child markup instead of an item list, and the placeholder option
        // is still added in front.
        var cut = Render<P11Select<string, string>>(ps => ps
            .Add(p => p.Id, "language")
            .Add(p => p.PlaceholderText, "Select language")
            .Add(p => p.ValueChanged, v => log.Add("ValueChanged " + v))
            .Add(p => p.OnChanged, v => log.Add("OnChanged " + v))
            .AddChildContent("<option value=\"EN\">English</option><option value=\"DE\">Deutsch</option>"));

        Assert.Equal(new[] { "", "EN", "DE" }, cut.FindAll("select#language option").Select(o => o.GetAttribute("value")));

        cut.Find("select").Change("DE");

        // ValueChanged fires before OnChanged, so an OnChanged handler already sees the new bound
        // value.
        Assert.Equal(new[] { "ValueChanged DE", "OnChanged DE" }, log);
    }

    [Fact]
    public void Input_binds_on_every_keystroke_so_OnKeyDown_sees_the_typed_text()
    {
        var search = "";
        string? seen = null;
        // The value is passed only once, so search changes only through ValueChanged, and the
        // OnKeyDown handler reads it from there.
        var cut = Render<P11Input<string>>(ps => ps
            .Add(p => p.Label, "Search entry")
            .Add(p => p.UseFloatingLabel, true)
            .Add(p => p.Description, "Name or category")
            .Add(p => p.Value, search)
            .Add(p => p.ValueChanged, v => search = v)
            .Add(p => p.OnKeyDown, e => seen = e.Key + ": " + search));

        // Input fires the per-keystroke event, so the bound value is already updated when Enter
        // arrives.
        cut.Find("input").Input("milk");
        cut.Find("input").KeyDown(new KeyboardEventArgs { Key = "Enter" });

        Assert.Equal("Enter: milk", seen);
        Assert.Equal("Search entry", cut.Find(".form-floating > label").TextContent);
        // The description's element id ties it to the input through aria-describedby.
        Assert.Equal(cut.Find(".form-text").Id, cut.Find("input").GetAttribute("aria-describedby"));
    }

    [Fact]
    public void DateTimePicker_binds_the_browser_value_to_the_minute_and_a_cleared_field_to_null()
    {
        DateTime? when = null;
        // The start value has seconds, which the rendered browser value drops, keeping only hours
        // and minutes.
        var cut = Render<P11DateTimePicker>(ps => ps
            .AddUnmatched("aria-label", "Event date and time")
            .Add(p => p.Value, (DateTime?)new DateTime(2026, 1, 2, 8, 5, 59))
            .Add(p => p.ValueChanged, v => when = v));
        var input = () => cut.Find("input[type=datetime-local]");

        Assert.Equal("2026-01-02T08:05", input().GetAttribute("value"));
        Assert.Equal("Event date and time", input().GetAttribute("aria-label"));
        Assert.Empty(cut.FindAll(".alert-danger"));

        input().Change("2026-03-04T10:30");
        Assert.Equal(new DateTime(2026, 3, 4, 10, 30, 0), when);

        // An empty browser value binds as null.
        input().Change("");
        Assert.Null(when);
    }

    [Fact]
    public void Textarea_puts_a_caller_attribute_on_the_textarea_alone()
    {
        // name is not a declared parameter, so it travels through the unmatched attributes;
        // exactly one element carries it, and that element is the textarea.
        var cut = Render<P11Textarea<string>>(ps => ps.AddUnmatched("name", "import").Add(p => p.Rows, 6));

        Assert.Equal("TEXTAREA", Assert.Single(cut.FindAll("[name=import]")).TagName);
    }

    // --- Dropdown, accessibility font controls -----------------------------------------------------

    [Fact]
    public void Dropdown_opens_through_its_toggle_and_closes_on_a_click_beside_the_panel()
    {
        var cut = Render<CallerMarkup>();
        var panel = () => cut.Find(".dropdown-menu");

        // Closed at first; the toggle titled Accessibility adds show and the end-alignment class
        // to the panel.
        Assert.DoesNotContain("show", panel().ClassList);
        cut.Find("button[title=Accessibility]").Click();
        Assert.Contains("show", panel().ClassList);
        Assert.Contains("dropdown-menu-sm-end", panel().ClassList);

        // While open, a fixed backdrop covers the page; clicking it closes the panel and removes
        // the backdrop.
        cut.Find("div.position-fixed").Click();

        Assert.False(cut.Instance.IsOpen);
        Assert.DoesNotContain("show", panel().ClassList);
        Assert.Empty(cut.FindAll("div.position-fixed"));
    }

    [Fact]
    public void Font_step_controls_apply_their_defaults_at_start_and_each_step_through_the_theme()
    {
        var cut = Render<CallerMarkup>();

        // The panel is closed, yet its controls already apply their values.
        Assert.All(new[] { "--nortetix-font-scale: 1;", "--bs-body-font-weight: 400;", "--bs-body-line-height: 1.5;" }, css => Assert.Contains(css, ThemeCss));
        // Narrower and Normal start disabled at the default values.
        Assert.True(cut.Find("button[title=Narrower]").HasAttribute("disabled"));
        Assert.True(cut.Find("button[title=Normal]").HasAttribute("disabled"));

        // One click each: font scale from 1 to 1.05, weight from 400 to 500, spacing up to 0.05
        // and line height from 1.5 to 1.4.
        foreach (var title in new[] { "Bigger", "Bolder", "Wider", "Lower" })
        {
            cut.Find($"button[title={title}]").Click();
        }

        var page = cut.Instance;
        Assert.Equal((1.05, 500, 0.05, 1.4), (page.FontSize!.Factor, page.FontWeight!.Weight, page.Spacing, page.LineHeight));
        Assert.All(new[] { "--nortetix-font-scale: 1.05;", "--bs-body-font-weight: 500;", "--bs-body-line-height: 1.4;" }, css => Assert.Contains(css, ThemeCss));
        // Letter spacing is read as a style string from the theme service's LetterSpacing.
        Assert.Equal("letter-spacing: 0.05em;", Services.GetRequiredService<IThemeService>().LetterSpacing);
        // The size control shows its factor as a percentage beside its buttons.
        Assert.Contains("105 %", cut.Find("button[title=Bigger]").ParentElement!.TextContent);
    }

    [Fact]
    public void FontFamily_offers_the_system_fonts_and_quotes_a_single_family_but_not_a_generic_one()
    {
        var cut = Render<CallerMarkup>();
        var family = () => cut.Find("select[aria-label=Fontfamily]");

        // The empty first value stands for the default family, which maps to the Bootstrap
        // sans-serif variable.
        Assert.Equal(new[] { "", "Arial", "Open Sans", "system-ui", "sans-serif", "serif", "monospace" },
            family().QuerySelectorAll("option").Select(o => o.GetAttribute("value")));
        Assert.Contains("--bs-body-font-family: var(--bs-font-sans-serif);", ThemeCss);

        // A named family is quoted and followed by the sans-serif stack as fallback, while a
        // generic family such as monospace is written on its own.
        family().Change("Open Sans");
        Assert.Equal("Open Sans", cut.Instance.FontFamily);
        Assert.Contains("--bs-body-font-family: \"Open Sans\", var(--bs-font-sans-serif);", ThemeCss);

        family().Change("monospace");
        Assert.Contains("--bs-body-font-family: monospace;", ThemeCss);
    }

    [Fact]
    public void MonoMode_switched_off_by_its_parent_brings_back_the_default_theme()
    {
        var theme = Services.GetRequiredService<IThemeService>();
        // With ValueSwitch true the theme uses the mono CSS; the parent setting it to false brings
        // back the default CSS.
        var cut = Render<P11MonoMode>(ps => ps
            .Add(p => p.CssCustomerDefault, "default-css").Add(p => p.CssCustomerMono, "mono-css")
            .Add(p => p.ValuePrimary, "#ffffff").Add(p => p.ValueSecondary, "#000000")
            .Add(p => p.ValueSwitch, true));
        Assert.Equal("mono-css", theme.GetCurrentThemeCss());

        cut.Render(ps => ps.Add(p => p.ValueSwitch, false));
        Assert.Equal("default-css", theme.GetCurrentThemeCss());
    }

    // --- Layout ------------------------------------------------------------------------------------

    [Fact]
    public void HoverEffect_and_AccordionNative_wrap_their_content()
    {
        var cut = Render<CallerMarkup>();

        // HoverEffect wraps its child in a hover-shadow container, and the native accordion
        // renders a details element, open here, with a coloured summary.
        Assert.NotNull(cut.Find(".nortetix-hover-shadow > .btn-group"));
        var details = cut.Find("details.nortetix-accordion-native");
        Assert.True(details.HasAttribute("open"));
        Assert.Equal("Version history", details.QuerySelector("summary")!.TextContent);
        Assert.Contains("bg-danger text-light", details.QuerySelector("summary")!.ClassName);
        Assert.Equal("history", details.QuerySelector("p")!.TextContent);
    }

    [Fact]
    public void AccordionPanel_renders_its_body_only_while_expanded_and_reports_the_opening()
    {
        var expanded = false;
        var opened = 0;
        // The panel starts collapsed: header and sub-content render at once, the body only while
        // expanded.
        var cut = Render<P11AccordionPanel>(ps => ps
            .Add(p => p.HeaderContent, "Head")
            .Add(p => p.HeaderSubContent, "Sub")
            .Add(p => p.ChildContent, "Body")
            .Add(p => p.LabelTypography, (LabelTypography?)LabelTypography.H3)
            .Add(p => p.IsExpandedChanged, v => expanded = v)
            .Add(p => p.OnAccordionOpened, () => opened++)
            .AddUnmatched("style", "background:#fce8e8;"));

        Assert.Equal("background:#fce8e8;", cut.Find("div").GetAttribute("style"));
        // The H3 typography is applied to the chevron icon together with a bottom margin.
        Assert.Equal("bi bi-chevron-right h3 mb-0", cut.Find("button i").ClassName);
        Assert.Contains("Sub", cut.Markup);
        Assert.DoesNotContain("Body", cut.Markup);

        cut.Find("button").Click();
        Assert.True(expanded);
        Assert.Contains("Body", cut.Markup);

        cut.Find("button").Click();
        Assert.False(expanded);
        Assert.DoesNotContain("Body", cut.Markup);
        // OnAccordionOpened fires only on opening, so two clicks count once.
        Assert.Equal(1, opened);
    }

    // --- Back button -------------------------------------------------------------------------------

    [Fact]
    public async Task Back_button_closes_a_ModalNative()
    {
        var visible = true;
        var closed = 0;
        // IPHONE selects the iOS overlay style, which carries the native close button with the
        // given text.
        var cut = Render<P11ModalNative>(ps => ps
            .Add(p => p.Id, Guid.NewGuid())
            .Add(p => p.NativeDevice, NativeDevice.IPHONE)
            .Add(p => p.CloseButtonText, "Back")
            .Add(p => p.Visible, visible)
            .Add(p => p.VisibleChanged, v => visible = v)
            .Add(p => p.OnClose, () => closed++)
            .Add(p => p.HeaderContent, "<h5>Todo</h5>")
            .Add(p => p.BodyContent, "<p>Milk</p>"));

        Assert.Equal("Back", cut.Find(".nortetix-overlay-ios .nortetix-btn-native-mobile").TextContent.Trim());
        Assert.Empty(cut.FindAll(".alert-danger"));

        // TryCloseTopLayerAsync closes the topmost registered layer, here the modal, and returns
        // false once no layer is left.
        Assert.True(await Events.TryCloseTopLayerAsync());

        cut.WaitForAssertion(() => Assert.Equal(1, closed));
        Assert.False(visible);
        // Closing reports false through VisibleChanged, raises OnClose, and the modal then renders
        // nothing.
        Assert.Equal("", cut.Markup.Trim());
        Assert.False(await Events.TryCloseTopLayerAsync());
    }

    [Fact]
    public async Task Back_button_closes_a_PageNative()
    {
        // Completion sources let the test wait for the asynchronous registration and close, giving
        // up after five seconds.
        var registered = new TaskCompletionSource();
        var closed = new TaskCompletionSource();
        Events.OnStackChanged += () => registered.TrySetResult();
        Render<P11PageNative>(ps => ps
            .Add(p => p.Id, Guid.NewGuid())
            .Add(p => p.BodyContent, "<p>Settings</p>")
            .Add(p => p.OnClose, () => closed.TrySetResult()));

        // The page registers its layer after its first render.
        await registered.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.True(await Events.TryCloseTopLayerAsync());

        await closed.Task.WaitAsync(TimeSpan.FromSeconds(5));
    }

    // --- Message boxes -----------------------------------------------------------------------------

    [Fact]
    public async Task MessageBox_without_a_host_returns_None_at_once()
    {
        // With no P11MessageBox host rendered, the call completes at once with None instead of
        // waiting for an answer.
        Assert.Equal(MessageBoxResult.None, await Boxes.ShowOkAsync("Saved", "Done"));
    }

    [Fact]
    public async Task MessageBox_shows_boxes_one_after_another_and_returns_the_clicked_button()
    {
        var cut = Render<P11MessageBox>();
        // Both boxes are queued before either is answered; the host shows one at a time, in order.
        var question = Boxes.ShowYesNoAsync("Confirm", "Delete?", DialogPurpose.Question, "Yes", "No");
        var error = Boxes.ShowOkAsync("Error", "Not saved", DialogPurpose.Critical, "Ok");

        cut.WaitForAssertion(() => Assert.Equal("Delete?", cut.Find(".modal-body").TextContent));
        Assert.Single(cut.FindAll(".modal"));
        Assert.Equal(new[] { "Yes", "No" }, cut.FindAll(".modal-footer button").Select(b => b.TextContent));
        cut.FindAll(".modal-footer button")[0].Click();
        Assert.Equal(MessageBoxResult.Yes, await question);

        cut.WaitForAssertion(() => Assert.Equal("Not saved", cut.Find(".modal-body").TextContent));
        // A Critical box renders as an alertdialog with a danger-coloured header.
        Assert.Equal("alertdialog", cut.Find(".modal").GetAttribute("role"));
        Assert.Contains("text-bg-danger", cut.Find(".modal-header").ClassName);
        cut.Find(".modal-footer button").Click();
        Assert.Equal(MessageBoxResult.Ok, await error);
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")));
    }

    [Fact]
    public async Task Dismissed_YesNo_box_gives_Cancel_when_asked_for_otherwise_No()
    {
        var cut = Render<P11MessageBox>();

        // With showCancel, Escape ends the box with Cancel; without it, closing the layer gives
        // No.
        var withCancel = Boxes.ShowYesNoAsync("Leave", "Save changes?", DialogPurpose.Question, "Yes", "No", showCancel: true);
        cut.WaitForAssertion(() => cut.Find(".modal"));
        cut.Find(".modal").KeyDown(new KeyboardEventArgs { Key = "Escape" });
        Assert.Equal(MessageBoxResult.Cancel, await withCancel);

        var withoutCancel = Boxes.ShowYesNoAsync("Leave", "Save changes?", DialogPurpose.Question, "Yes", "No");
        cut.WaitForAssertion(() => cut.Find(".modal"));
        Assert.True(await Events.TryCloseTopLayerAsync());
        Assert.Equal(MessageBoxResult.No, await withoutCancel);
    }

    [Fact]
    public async Task InputAsync_returns_the_typed_text_on_Ok_and_null_on_Cancel()
    {
        var cut = Render<P11MessageBox>();

        // The default text fills the input; Ok returns the typed text, while Cancel returns null
        // even after typing.
        var renamed = Boxes.InputAsync("Copy", null, "New name", "Name", "Todo_New", "Ok", "Cancel");
        cut.WaitForAssertion(() => Assert.Equal("Todo_New", cut.Find(".modal input").GetAttribute("value")));
        cut.Find(".modal input").Input("Milk");
        cut.FindAll(".modal-footer button")[0].Click();
        Assert.Equal("Milk", await renamed);

        var cancelled = Boxes.InputAsync("Copy", null, "New name", "Name", "Todo_New", "Ok", "Cancel");
        cut.WaitForAssertion(() => cut.Find(".modal input"));
        cut.Find(".modal input").Input("Bread");
        cut.FindAll(".modal-footer button")[1].Click();
        Assert.Null(await cancelled);
    }

    // --- Callers -----------------------------------------------------------------------------------

    /// <summary>
    /// The callers in pE and mireRa build the components by hand (AddComponentParameter with
    /// the parameter's name as a string), which the compiler does not check; a wrong name only
    /// throws when the page renders.
    /// </summary>
    [Fact]
    public void Callers_pass_only_parameter_names_the_components_have()
    {
        // The three source folders under the repository root are scanned recursively, skipping
        // build output in obj and bin.
        var root = new DirectoryInfo(FakeServer.Root);
        // One pattern finds, in source order, component opens (capturing the type), element opens,
        // closes, and attribute or parameter calls with a sequence number and a quoted name.
        var token = new Regex(@"OpenComponent<(?<component>\w+)|OpenElement\(|Close(Component|Element)\(|(AddAttribute|AddComponentParameter)\(\d+,\s*""(?<name>[^""]+)""");
        var files = new[] { "src/pE", "src/mireRa.Shared", "src/mireRa.Web" }
            .SelectMany(dir => Directory.EnumerateFiles(Path.Combine(root.FullName, dir), "*.cs", SearchOption.AllDirectories))
            .Where(file => !file.Split(Path.DirectorySeparatorChar).Any(part => part is "obj" or "bin"));

        var passed = new List<string>();
        var unknown = new List<string>();
        foreach (var file in files)
        {
            // A stack per file tracks what is open, so each name is checked against its innermost
            // open component; element opens push an empty name, which never starts with P11.
            var open = new Stack<string>();
            foreach (Match m in token.Matches(File.ReadAllText(file)))
            {
                if (m.Value.StartsWith("Open")) open.Push(m.Groups["component"].Value);
                else if (m.Value.StartsWith("Close")) open.TryPop(out _);
                else if (open.TryPeek(out var component) && component.StartsWith("P11"))
                {
                    passed.Add(component);
                    // Each mismatch is collected as file: Component.Name, so a single run lists
                    // all of them.
                    if (!HasParameter(component, m.Groups["name"].Value)) unknown.Add($"{Path.GetFileName(file)}: {component}.{m.Groups["name"].Value}");
                }
            }
        }

        // The scan must have checked at least one known caller, so a pattern that matches nothing
        // cannot pass.
        Assert.Contains("P11ModalNative", passed);
        Assert.Empty(unknown);
    }

    private static bool HasParameter(string component, string name)
    {
        // Looks the component up by name in the nortetix.UI namespace of the library assembly,
        // cutting any generic suffix at the backtick, so P11Select`2 matches P11Select.
        var type = typeof(P11Button).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "nortetix.UI" && t.Name.Split('`')[0] == component);
        // An unknown component yields no properties, so every name passed to it counts as unknown.
        var properties = type?.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? [];
        // A name passes if it is a property marked [Parameter], or if it starts in lower case,
        // like the HTML attribute style, and the component captures unmatched values.
        return properties.Any(p => p.Name == name && p.IsDefined(typeof(ParameterAttribute)))
            || (char.IsLower(name[0]) && properties.Any(p => p.GetCustomAttribute<ParameterAttribute>()?.CaptureUnmatchedValues == true));
    }
}
