/*
 * Renders a Bootstrap-styled HTML table for a sequence of items. Its columns come from child
 * P11Column components, which register by calling AddColumn on the table reference cascaded to
 * them. On each parameter set, the configuration message and the table's class string are rebuilt.
 * Each render then shows either a development error box or the table, and in both cases it also
 * renders the child content inside the cascading value. Columns register only while that child
 * content renders, so the first render sees an empty column list and a second render is requested
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace nortetix.UI
{
    /// <summary>
    /// The attribute tells the trimmer to keep TItem's public properties; with TItem as object
    /// there is nothing specific to keep, which is what ValidateConfiguration warns about.
    /// </summary>
    public class P11Table<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TItem> : ComponentBase
    {
        /// <summary>
        /// Cleared at the start of every parameter set so messages from an earlier set do not pile
        /// up; its text fills the error box.
        /// </summary>
        protected StringBuilder _configurationErrorMessage = new StringBuilder();
        protected bool _hasConfigurationError;

        [Parameter]
        public IEnumerable<TItem> Items { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Caption { get; set; } = string.Empty;

        [Parameter]
        public bool IsStriped { get; set; }

        [Parameter]
        public bool IsHoverable { get; set; }

        [Parameter]
        public bool IsBordered { get; set; }

        [Parameter]
        public bool IsSmall { get; set; }

        [Parameter]
        public bool IsDark { get; set; }

        [Parameter]
        public string CssClass { get; set; } = string.Empty;

        [Parameter]
        public bool IsResponsive { get; set; } = true;

        /// <summary>
        /// When false, messages are still collected but _hasConfigurationError stays false and the
        /// table renders as usual.
        /// </summary>
        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        protected string CalculatedCssClass { get; set; } = string.Empty;

        // Internal registry for columns, populated by child P11Column components
        protected List<P11Column<TItem>> _columns = new List<P11Column<TItem>>();

        /// <summary>
        /// Adds a column to the internal registry. This method is called by child P11Column components.
        /// </summary>
        /// <param name="column">The P11Column instance to add.</param>
        public void AddColumn(P11Column<TItem> column)
        {
            // Columns may call AddColumn again on later renders; the Contains check keeps each one
            // once, so headers and cells are not doubled. Nothing here ever removes a column.
            if (!_columns.Contains(column))
            {
                _columns.Add(column);
            }
        }

        /// <summary>
        /// The message buffer must be cleared before ValidateConfiguration appends to it, because
        /// the error flag is derived from its length.
        /// </summary>
        protected override void OnParametersSet()
        {
            _configurationErrorMessage.Clear();
            ValidateConfiguration();
            GenerateCssClasses();
            base.OnParametersSet();
        }

        // Ensure StateHasChanged is called after initial render to pick up cascaded columns
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Only the first render triggers the extra render; requesting one after every render
            // would keep the component rendering without end.
            if (firstRender)
            {
                // Re-render once the child content has rendered so that the registered
                // P11Column components are picked up.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Example: IsStriped and IsSmall with CssClass "x" give "tpc-table table table-striped
        /// table-sm x".
        /// </summary>
        private void GenerateCssClasses()
        {
            var sb = new StringBuilder();
            sb.Append("tpc-table table"); // Always apply tpc-table and base Bootstrap table class

            if (IsStriped)
            {
                sb.Append(" table-striped");
            }

            if (IsHoverable)
            {
                sb.Append(" table-hover");
            }

            if (IsBordered)
            {
                sb.Append(" table-bordered");
            }

            if (IsSmall)
            {
                sb.Append(" table-sm");
            }

            if (IsDark)
            {
                sb.Append(" table-dark");
            }

            if (!string.IsNullOrWhiteSpace(CssClass))
            {
                sb.Append($" {CssClass}");
            }

            CalculatedCssClass = sb.ToString().Trim();
        }

        private void ValidateConfiguration()
        {
            if (typeof(TItem) == typeof(object))
            {
                _configurationErrorMessage.AppendLine("P11Table AOT/Trimming Warning: Using 'object' as TItem is highly discouraged for AOT compilation and trimming. " +
                    "The linker cannot determine which properties of 'object' might be accessed dynamically, leading to larger bundle sizes or runtime errors. " +
                    "Consider using a specific type for TItem that explicitly defines the properties accessed by P11Column components, or ensure that all relevant types are preserved by the linker if AOT compatibility is critical.");
            }

            // Example: TItem object with ShowDevelopmentErrors false builds the message, but the
            // flag stays false and the table is shown.
            _hasConfigurationError = _configurationErrorMessage.Length > 0 && ShowDevelopmentErrors;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The error box replaces the table, but the cascading value further down is still
            // rendered, so columns register in either branch.
            if (_hasConfigurationError)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "alert alert-danger");
                builder.AddAttribute(2, "style", "border: 2px solid red; padding: 10px; margin: 5px 0; font-size: 0.9em;");
                builder.AddMarkupContent(3, "<p><strong>P11Table Configuration Error:</strong></p>\r\n        ");
                builder.OpenElement(4, "p");
                builder.AddContent(5, _configurationErrorMessage);
                builder.CloseElement();
                builder.AddMarkupContent(6, "\r\n        ");
                builder.AddMarkupContent(7, "<p>This message is only visible during development. Please correct the parameters or set <code>ShowDevelopmentErrors</code> to <code>false</code> to suppress this warning.</p>");
                builder.CloseElement();
            }
            else
            {
                // A responsive table scrolls sideways inside Bootstrap's wrapper.
                if (IsResponsive)
                {
                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "table-responsive");
                }
                // When IsResponsive is true, the table is nested inside the table-responsive div
                // opened above.
                builder.OpenElement(8, "table");
                builder.AddAttribute(9, "class", CalculatedCssClass);

                if (!string.IsNullOrWhiteSpace(Caption))
                {
                    builder.OpenElement(10, "caption");
                    builder.AddContent(11, Caption);
                    builder.CloseElement();
                }

                builder.OpenElement(12, "thead");
                builder.OpenElement(13, "tr");
                // With no columns registered yet, as on the first render, a single placeholder
                // header cell is shown.
                if (_columns.Any())
                {
                    foreach (var column in _columns)
                    {
                        builder.OpenElement(14, "th");
                        builder.AddAttribute(15, "scope", "col");
                        builder.AddContent(16, column.Header);
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.AddMarkupContent(17, "<th scope=\"col\">No Columns Defined</th>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(18, "\r\n        ");

                builder.OpenElement(19, "tbody");
                // A null or empty Items yields one "No data available" row instead of item rows.
                if (Items != null && Items.Any())
                {
                    foreach (var item in Items)
                    {
                        builder.OpenElement(20, "tr");
                        // Cells follow the same _columns order as the headers, so each cell lines
                        // up under its header.
                        foreach (var column in _columns)
                        {
                            builder.OpenElement(21, "td");
                            builder.AddContent(22, column.CellContent(item));
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(23, "tr");
                    builder.OpenElement(24, "td");
                    // Spans every column so the message fills the row; for example, three columns
                    // give colspan 3, and no columns give 1, matching the single placeholder
                    // header.
                    builder.AddAttribute(25, "colspan", _columns.Any() ? _columns.Count : 1);
                    builder.AddAttribute(26, "class", "text-center tpc-table-no-data");
                    builder.AddMarkupContent(27, "\r\n                        No data available.\r\n                    ");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                // Closes the wrapper div only when it was opened, so this check must stay in step
                // with the one before the table.
                if (IsResponsive)
                {
                    builder.CloseElement();
                }
            }

            // Cascade this table to the child P11Column components so they can register themselves
            builder.OpenComponent<CascadingValue<P11Table<TItem>>>(28);
            builder.AddAttribute(29, "Value", this);
            // IsFixed means the cascading value does not track changes or notify its children; the
            // value here is always this same table instance.
            builder.AddAttribute(30, "IsFixed", true);
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(32, ChildContent);
            }));
            builder.CloseComponent();
        }
    }
}
