using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace nortetix.UI
{
    /// <summary>
    /// The shared part of P11Radio and P11ButtonRadio: the bound value and the options in
    /// ChildContent, which reach the group through a cascading value and render themselves.
    /// </summary>
    public abstract class P11RadioGroupBase<TValue> : ComponentBase
    {
        private readonly string _generatedName = "p11radio_" + Guid.NewGuid().ToString("N");

        [Parameter]
        public TValue Value { get; set; }

        [Parameter]
        public EventCallback<TValue> ValueChanged { get; set; }

        /// <summary>
        /// The options (may be wrapped in layout elements).
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// The name attribute shared by the radio inputs of this group.
        /// </summary>
        protected internal virtual string GroupName => _generatedName;

        internal bool IsSelected(TValue value) => EqualityComparer<TValue>.Default.Equals(Value, value);

        internal async Task SelectAsync(TValue value)
        {
            if (IsSelected(value)) return;
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Renders ChildContent inside a cascading value of the group. It is not fixed, so the
        /// options re-render whenever the group renders (a new Value checks another option).
        /// </summary>
        protected void BuildOptions<TGroup>(RenderTreeBuilder builder, int sequence, TGroup group)
        {
            builder.OpenComponent<CascadingValue<TGroup>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", group);
            builder.AddComponentParameter(sequence + 2, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }
}
