/*
 * Renders library components on their own, sets parameters the way a caller would, and checks both
 * their markup and the values they send back through change callbacks. Each test builds its
 * parameters, finds elements by CSS selector, fires input, change or click events, and then
 * asserts on attributes, classes or captured values. The validation test makes its own EditContext
 * and message store and passes the context as a cascading value, so the component can look up
 * messages under its field expression.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using nortetix.UI;
using nortetix.UI.Models;

namespace mireRa.Tests;

/// <summary>
/// The library's components that the app itself doesn't use, as a caller would use them.
/// </summary>
public class NortetixUIOtherComponentTests : AppTestContext
{
    [Fact]
    public void ColorPicker_starts_black_when_empty_and_binds_the_chosen_colour()
    {
        // Starts null, so the later assertion shows that ValueChanged really fired with the chosen
        // colour.
        string? value = null;
        // Value is passed as an empty string, which is the case under test: the colour input must
        // still render a usable colour.
        var cut = Render<P11ColorPicker>(ps => ps.Add(p => p.Label, "Colour").Add(p => p.Value, "").Add(p => p.ValueChanged, (string v) => value = v));

        Assert.Equal("#000000", cut.Find("input[type=color]").GetAttribute("value"));
        // Input raises oninput, and the bound value goes back to the test through ValueChanged.
        cut.Find("input[type=color]").Input("#12ab34");
        Assert.Equal("#12ab34", value);
    }

    [Fact]
    public void ColorPicker_shows_the_validation_message_of_its_field()
    {
        var colour = "#ffffff";
        // The same expression is given to the component as ValidationFor, so the field identifier
        // it builds matches the one the message is stored under.
        Expression<Func<string>> field = () => colour;
        // The model is an empty object because only the context is needed for the message lookup.
        var form = new EditContext(new object());
        // The message is added straight to a store on the context, with no validation run, so the
        // component must read existing messages rather than validate anything itself.
        new ValidationMessageStore(form).Add(FieldIdentifier.Create(field), "Pick a darker colour");

        var cut = Render<P11ColorPicker>(ps => ps.AddCascadingValue(form).Add(p => p.Value, colour).Add(p => p.ValidationFor, field));

        // Bootstrap shows .invalid-feedback only as a sibling of the .is-invalid input, which this one is not.
        Assert.Contains("is-invalid", cut.Find("input").ClassList);
        Assert.Equal("Pick a darker colour", cut.Find(".invalid-feedback").TextContent);
        Assert.Contains("d-block", cut.Find(".invalid-feedback").ClassList);
    }

    [Fact]
    public void MonthPicker_binds_the_first_day_of_the_chosen_month()
    {
        DateTime? value = null;
        // No Value is passed, so the picker starts from its default.
        var cut = Render<P11MonthPicker>(ps => ps.Add(p => p.Label, "Month").Add(p => p.ValueChanged, (DateTime? v) => value = v));

        // A month input yields a year-month string, and the expected value is midnight on day 1 of
        // that month.
        cut.Find("input[type=month]").Change("2026-12");
        Assert.Equal(new DateTime(2026, 12, 1), value);
    }

    [Fact]
    public void TimePicker_binds_the_chosen_time_and_clears_to_null()
    {
        // Starts non-null, so the null after clearing proves the callback ran with null rather
        // than never running.
        TimeSpan? value = TimeSpan.Zero;
        var cut = Render<P11TimePicker>(ps => ps.Add(p => p.Label, "Time").Add(p => p.ValueChanged, (TimeSpan? v) => value = v));

        cut.Find("input[type=time]").Change("14:30");
        Assert.Equal(new TimeSpan(14, 30, 0), value);
        // An empty string is what a cleared time input sends.
        cut.Find("input[type=time]").Change("");
        Assert.Null(value);
    }

    [Fact]
    public void MediaPlayer_plays_its_sources_with_their_types()
    {
        // Two sources are given in a set order, and the test checks that the order is kept.
        var cut = Render<P11MediaPlayerNative>(ps => ps
            .Add(p => p.MediaType, MediaType.Video)
            .Add(p => p.Loop, true)
            .Add(p => p.Sources, new List<MediaSource> { new() { Src = "clip.webm", Type = "video/webm" }, new() { Src = "clip.mp4", Type = "video/mp4" } }));

        var video = cut.Find("video");
        Assert.True(video.HasAttribute("loop"));
        // Joining src and type with a bar lets one sequence comparison check both attributes and
        // their order together.
        Assert.Equal(new[] { "clip.webm|video/webm", "clip.mp4|video/mp4" }, video.QuerySelectorAll("source").Select(s => s.GetAttribute("src") + "|" + s.GetAttribute("type")));
    }

    [Fact]
    public void MediaPlayer_plays_its_Src_and_follows_a_new_one()
    {
        // Only Src is given, with no type, so the expected audio/mpeg shows that the component
        // derives the MIME type from the file extension.
        var cut = Render<P11MediaPlayerNative>(ps => ps.Add(p => p.MediaType, MediaType.Audio).Add(p => p.Src, "song.mp3"));
        // A lambda that queries again on each call, so it sees the markup after the re-render
        // below.
        var sources = () => cut.FindAll("audio source").Select(s => s.GetAttribute("src") + "|" + s.GetAttribute("type"));
        Assert.Equal(new[] { "song.mp3|audio/mpeg" }, sources());

        // Re-renders with a new Src and an empty Sources list; the query string is ignored when
        // the type is derived, so the .ogg extension still gives audio/ogg.
        cut.Render(ps => ps.Add(p => p.Src, "song.ogg?v=2").Add(p => p.Sources, new List<MediaSource>()));
        Assert.Equal(new[] { "song.ogg?v=2|audio/ogg" }, sources());
    }

    [Fact]
    public void ShadowEffect_wraps_its_content_with_variant_size_and_colour()
    {
        var cut = Render<P11ShadowEffect>(ps => ps
            .Add(p => p.ShadowVariant, ShadowVariant.Lifted)
            .Add(p => p.Size, Size.Large)
            .Add(p => p.ShadowColor, "#ff0000")
            .Add(p => p.ChildContent, (RenderFragment)(b => b.AddContent(0, "Card"))));

        var wrapper = cut.Find(".nortetix-shadow-wrapper");
        Assert.Contains("nortetix-shadow-lifted", wrapper.ClassName);
        Assert.Contains("nortetix-size-large", wrapper.ClassName);
        // The colour is applied as an inline CSS custom property on the wrapper, not as a class.
        Assert.Contains("--nortetix-shadow-color: #ff0000", wrapper.GetAttribute("style"));
        Assert.Equal("Card", wrapper.TextContent);
    }

    [Fact]
    public void OverlayNative_shows_while_visible_and_closes_by_its_button()
    {
        // Both flags start opposite to what closing should leave, so each assertion proves that
        // its callback ran.
        bool visible = true, closed = false;
        var cut = Render<P11OverlayNative>(ps => ps
            .Add(p => p.Visible, true)
            .Add(p => p.Title, "Details")
            .Add(p => p.VisibleChanged, (bool v) => visible = v)
            .Add(p => p.OnClose, () => closed = true)
            .Add(p => p.ChildContent, (RenderFragment)(b => b.AddContent(0, "Body text"))));

        Assert.Contains("Details", cut.Markup);
        Assert.Contains("Body text", cut.Markup);
        cut.Find(".nortetix-native-header button").Click();
        // Waits, because the close callback may finish after the click handler returns.
        cut.WaitForAssertion(() => Assert.True(closed));
        // VisibleChanged has reported false by the time OnClose has run.
        Assert.False(visible);
    }
}
