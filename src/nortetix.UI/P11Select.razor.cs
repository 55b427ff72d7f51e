/*
 * Renders a Bootstrap select whose options are built from Items through compiled delegates, or
 * taken from ChildContent otherwise. OnParametersSet compiles an item expression only when a new
 * expression instance arrives, and it rebuilds the configuration error text. BuildRenderTree then
 * writes the select, an optional placeholder, the options and, when there are errors, the error
 * panel. Values travel as invariant-culture strings: FormatValue turns the bound value and each
 * item value into text, and OnChangeAsync converts the picked text back to TValue before raising
 * ValueChanged, the EditContext notification and OnChanged, in that order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;

namespace nortetix.UI
{
    /// <summary>
    /// A Bootstrap select (form-select). The options come from Items (value and text read through
    /// ItemValueExpression / ItemTextExpression) or, without Items, from raw option elements in
    /// ChildContent. A change raises ValueChanged, then OnChanged, and notifies a cascaded
    /// EditContext when ValueExpression is given.
    /// </summary>
    public class P11Select<TItem, TValue> : ComponentBase
    {
        private readonly string _generatedId = Guid.NewGuid().ToString("N");
        private Expression<Func<TItem, TValue>> _compiledValueExpression;
        private Func<TItem, TValue> _getValue;
        private Expression<Func<TItem, string>> _compiledTextExpression;
        private Func<TItem, string> _getText;

        /// <summary>
        /// The text is rebuilt from nothing on every OnParametersSet, and any text in it makes
        /// _hasConfigurationError true.
        /// </summary>
        protected StringBuilder _configurationErrorMessages = new();
        protected bool _hasConfigurationError => _configurationErrorMessages.Length > 0;

        [CascadingParameter]
        private EditContext EditContext { get; set; }

        [Parameter]
        public IEnumerable<TItem> Items { get; set; }

        [Parameter]
        public Expression<Func<TItem, TValue>> ItemValueExpression { get; set; }

        [Parameter]
        public Expression<Func<TItem, string>> ItemTextExpression { get; set; }

        /// <summary>
        /// Raw option elements, used when Items is null.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter]
        public Expression<Func<TValue>> ValueExpression { get; set; }

        /// <summary>
        /// Raised after ValueChanged with the new value.
        /// </summary>
        [Parameter]
        public EventCallback<TValue> OnChanged { get; set; }

        /// <summary>
        /// Text of a first, not selectable option that shows while no item is chosen.
        /// </summary>
        [Parameter]
        public string PlaceholderText { get; set; }

        [Parameter]
        public string AriaLabel { get; set; }

        /// <summary>
        /// Classes added after form-select (e.g. form-select-lg).
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Name { get; set; }

        [Parameter]
        public bool ShowDevelopmentErrors { get; set; } = true;

        protected override void OnParametersSet()
        {
            // The compiled delegates are kept until another expression instance arrives, so a
            // re-render does not compile again.
            if (!ReferenceEquals(_compiledValueExpression, ItemValueExpression))
            {
                _compiledValueExpression = ItemValueExpression;
                _getValue = ItemValueExpression?.Compile();
            }
            if (!ReferenceEquals(_compiledTextExpression, ItemTextExpression))
            {
                _compiledTextExpression = ItemTextExpression;
                _getText = ItemTextExpression?.Compile();
            }

            // Cleared first so messages from an earlier parameter set do not pile up or outlive
            // the parameters that caused them.
            _configurationErrorMessages.Clear();
            if (Items is null && ChildContent is null)
            {
                _configurationErrorMessages.AppendLine("Neither 'Items' nor 'ChildContent' (option elements) is given.");
            }
            // Items without a value selector produce no options, because the option loop needs
            // _getValue; rendering falls to the ChildContent branch instead.
            if (Items is not null && _getValue is null)
            {
                _configurationErrorMessages.AppendLine("'Items' needs an 'ItemValueExpression'.");
            }
        }

        /// <summary>
        /// The value and every option value go through the same invariant-culture formatting, so
        /// they compare as equal text and OnChangeAsync can parse them back. A null result ends as
        /// an empty string, which is the value the placeholder option carries.
        /// </summary>
        private static string FormatValue(TValue value) =>
            Convert.ToString(BindConverter.FormatValue(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) ?? string.Empty;

        private async Task OnChangeAsync(ChangeEventArgs e)
        {
            // Text that does not convert to TValue, for example the empty string for a
            // non-nullable int, is dropped without raising any callback.
            if (!BindConverter.TryConvertTo(e.Value?.ToString(), CultureInfo.InvariantCulture, out TValue value))
            {
                return;
            }
            await ValueChanged.InvokeAsync(value);
            // The field notification needs both a cascaded EditContext and ValueExpression,
            // because FieldIdentifier.Create takes the model and field name from that expression.
            // It runs after ValueChanged, once the bound value has been updated.
            if (EditContext is not null && ValueExpression is not null)
            {
                EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
            }
            await OnChanged.InvokeAsync(value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "select");
            // A blank or whitespace Id falls back to the id generated once per instance.
            builder.AddAttribute(1, "id", string.IsNullOrWhiteSpace(Id) ? _generatedId : Id);
            builder.AddAttribute(2, "name", Name);
            // With no CssClass the trailing space is trimmed away, which leaves just form-select.
            builder.AddAttribute(3, "class", ("form-select " + CssClass).Trim());
            builder.AddAttribute(4, "aria-label", AriaLabel);
            builder.AddAttribute(5, "value", FormatValue(Value));
            builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeAsync));
            // Tells the renderer that the onchange handler updates the value attribute, so the
            // attribute follows the user's pick and the next diff does not treat it as unchanged.
            builder.SetUpdatesAttributeName("value");

            // The placeholder has an empty value and is disabled, so it shows only while Value
            // formats to an empty string and cannot be chosen again.
            if (!string.IsNullOrWhiteSpace(PlaceholderText))
            {
                builder.OpenElement(7, "option");
                builder.AddAttribute(8, "value", string.Empty);
                builder.AddAttribute(9, "disabled", true);
                builder.AddContent(10, PlaceholderText);
                builder.CloseElement();
            }

            if (Items is not null && _getValue is not null)
            {
                // Every option reuses sequence numbers 11 to 13 inside the loop. Without an
                // ItemTextExpression the text is the formatted value, so an item whose value is 3
                // shows "3".
                foreach (var item in Items)
                {
                    var value = FormatValue(_getValue(item));
                    builder.OpenElement(11, "option");
                    builder.AddAttribute(12, "value", value);
                    builder.AddContent(13, _getText is null ? value : _getText(item));
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddContent(14, ChildContent);
            }
            builder.CloseElement();

            if (_hasConfigurationError && ShowDevelopmentErrors)
            {
                UiUtilities.BuildDevelopmentErrors(builder, "P11Select", _configurationErrorMessages);
            }
        }
    }
}
