using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.AspNetCore.Components;

namespace nortetix.UI
{
    /// <summary>
    /// One column of P11Table. Renders nothing itself: it registers with the cascaded table, which
    /// draws Header in the head row and CellContent for every item.
    ///
    /// Usage:
    /// <P11Column TItem="Person" Header="Name" PropertyName="Name" />
    /// <P11Column TItem="Person" Header="Age"><CellContent>@context.Age years</CellContent></P11Column>
    /// </summary>
    public class P11Column<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TItem> : ComponentBase
    {
        [CascadingParameter]
        public P11Table<TItem> Table { get; set; }

        /// <summary>
        /// Text of the column header.
        /// </summary>
        [Parameter]
        public string Header { get; set; } = string.Empty;

        /// <summary>
        /// Content of a cell for one item. When not given, the cell shows the property named by
        /// PropertyName.
        /// </summary>
        [Parameter]
        public RenderFragment<TItem> CellContent { get; set; }

        /// <summary>
        /// Name of a public property of TItem, read by reflection when CellContent is not given.
        /// </summary>
        [Parameter]
        public string? PropertyName { get; set; }

        protected override void OnInitialized()
        {
            if (Table == null)
            {
                throw new InvalidOperationException($"{nameof(P11Column<TItem>)} must be placed inside a {nameof(P11Table<TItem>)} with the same TItem.");
            }
            Table.AddColumn(this);
        }

        protected override void OnParametersSet()
        {
            // The table calls CellContent for every cell, so it is never left null.
            CellContent ??= item => builder => builder.AddContent(0, ReadProperty(item));
        }

        private object? ReadProperty(TItem item)
        {
            if (item == null || string.IsNullOrWhiteSpace(PropertyName)) return null;

            PropertyInfo? property = typeof(TItem).GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance);
            return property?.GetValue(item);
        }
    }
}
