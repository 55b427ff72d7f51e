/*
 * Tests two library parts through the app's test context: the toast host reacting to the toast
 * service resolved from the container, and the generic table building its columns from child
 * column components. The toast test also reads back the JavaScript interop calls that the fake
 * browser recorded, to check the options each toast was set up with.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using nortetix.UI;
using nortetix.UI.Services;

namespace mireRa.Tests;

public class NortetixUITests : AppTestContext
{
    /// <summary>
    /// Name is read by the first column through its property name, and Count through the second
    /// column's cell template.
    /// </summary>
    private record Row(string Name, int Count);

    [Fact]
    public async Task Toast_raised_through_the_service_is_shown_and_hides_after_its_duration()
    {
        // The host is rendered first, so it is there to display what the service raises.
        var cut = Render<P11Toast>();

        await Services.GetRequiredService<IToastService>().ShowSuccessAsync("Saved!", "Done");

        // Retries until the toast shown by the service appears in the markup.
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Saved!", cut.Find(".toast").TextContent);
            Assert.Contains("text-bg-success", cut.Find(".toast").ClassName);
        });

        // One without a close button hides after its duration too.
        await Services.GetRequiredService<IToastService>().ShowInfoAsync("Syncing", durationMs: 3000, isDismissible: false);
        // The count of two includes the first toast's setup call, so this shows the second toast
        // was set up as well.
        cut.WaitForAssertion(() => Assert.Equal(2, Browser.CallsTo("nortetixUI.initializeToast").Count()));
        // The fourth argument holds the options: autohide stays on with the delay taken from
        // durationMs, even though the toast has no close button.
        Assert.Equal("{\"animation\":false,\"autohide\":true,\"delay\":3000}", JsonSerializer.Serialize(Browser.CallsTo("nortetixUI.initializeToast").Last()[3]));
    }

    [Fact]
    public void Table_renders_a_row_per_item_through_its_columns()
    {
        var rows = new[] { new Row("Milk", 2), new Row("Bread", 1) };

        var cut = Render<P11Table<Row>>(ps => ps
            .Add(p => p.Items, rows)
            .Add(p => p.ChildContent, b =>
            {
                // Sequence numbers run 0 to 5 across both columns, because they share one builder.
                b.OpenComponent<P11Column<Row>>(0);
                b.AddAttribute(1, nameof(P11Column<Row>.Header), "Name");
                // This column resolves each cell by property name, so the first row shows "Milk".
                b.AddAttribute(2, nameof(P11Column<Row>.PropertyName), nameof(Row.Name));
                b.CloseComponent();
                b.OpenComponent<P11Column<Row>>(3);
                b.AddAttribute(4, nameof(P11Column<Row>.Header), "Count");
                // This column uses a template instead, so a Count of 2 renders as "2 x".
                b.AddAttribute(5, nameof(P11Column<Row>.CellContent), (Microsoft.AspNetCore.Components.RenderFragment<Row>)(r => c => c.AddContent(0, $"{r.Count} x")));
                b.CloseComponent();
            }));

        cut.WaitForAssertion(() =>
        {
            // Headers follow the order in which the columns were declared; the selector also
            // requires the table to sit directly inside .table-responsive.
            Assert.Equal(new[] { "Name", "Count" }, cut.FindAll(".table-responsive > table > thead th").Select(th => th.TextContent));
            var cells = cut.FindAll("tbody tr").Select(tr => tr.QuerySelectorAll("td").Select(td => td.TextContent).ToArray()).ToArray();
            // Rows appear in the order of Items, with one cell per column.
            Assert.Equal(new[] { new[] { "Milk", "2 x" }, new[] { "Bread", "1 x" } }, cells);
        });
    }
}
