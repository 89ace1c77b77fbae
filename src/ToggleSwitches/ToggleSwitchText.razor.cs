/*
 * Renders a slider switch made of a hidden checkbox, a label button tied to it by id, and two text
 * spans, sized in rem from Width and Height. Value is bound both ways through the checkbox binder
 * and raises ValueChanged only when it changes. The two spans always carry opposite state classes,
 * so exactly one of DisableText and ActiveText is marked active.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace Privivan.Blazor.Components.ToggleSwitches
{
    /// <summary>
    /// A custom html/css toggle with text in it
    /// </summary>
    public class ToggleSwitchText : ComponentBase
    {
        bool _value;
        readonly string _checkboxId = $"slider-checkbox-{Guid.NewGuid()}";
        [Parameter]
        public string DisableText { get; set; }
        [Parameter]
        public string ActiveText { get; set; }
        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }
        [Parameter]
        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Comparing with the stored field means a parent that passes back the value it
                // just received raises no second ValueChanged.
                if (value != _value)
                {
                    _value = value;
                    ValueChanged.InvokeAsync(_value);
                }

            }
        }

        [Parameter]
        public double Width { get; set; }=15.5;
        [Parameter]
        public double Height { get; set; } = 3.563;

        /// <summary>
        /// Invariant culture keeps "." as the decimal separator under every culture, e.g. 3.563
        /// stays "3.563rem;" and never "3,563rem;"; the trailing semicolon lets these strings be
        /// joined directly in the style attribute.
        /// </summary>
        private string WidthSliderString => $"{Width.ToString(CultureInfo.InvariantCulture)}rem;";
        private string HeightSliderString => $"{Height.ToString(CultureInfo.InvariantCulture)}rem;";
        /// <summary>
        /// The button takes half the slider width and its full height, e.g. the default 15.5 gives
        /// "7.75rem;".
        /// </summary>
        private string WidthButtonString => $"{((Width/2).ToString(CultureInfo.InvariantCulture))}rem;";
        private string HeightButtonString => $"{Height.ToString(CultureInfo.InvariantCulture)}rem;";
        /// <summary>
        /// The two spans get opposite states: when Value is true the DisableText span gets
        /// "disable" and the ActiveText span gets "active", and when it is false the states swap.
        /// </summary>
        private string DisableState => _value?"disable":"active";
        private string DisableStateClasse => $"slider-text {DisableState}";
        private string ActiveState => _value ? "active" : "disable";
        private string ActiveStateClasse => $"slider-text {ActiveState}";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "slider");
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            // With the defaults this gives "width:15.5rem;height:3.563rem;".
            builder.AddAttribute(3, "style", $"width:{WidthSliderString}height:{HeightSliderString}");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            // The id is unique to this instance, so the inner label's "for" points at its own
            // checkbox even with several switches on one page.
            builder.AddAttribute(6, "id", _checkboxId);
            builder.AddAttribute(7, "checked", BindConverter.FormatValue(Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, newValue => Value = newValue, Value));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "for", _checkboxId);
            // Clicking this label toggles the checkbox through the for attribute, which raises the
            // onchange binder.
            builder.AddAttribute(11, "class", "slider-button");
            builder.AddAttribute(12, "style", $"width:{WidthButtonString}height:{HeightButtonString}");
            builder.CloseElement();
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", DisableStateClasse);
            builder.AddContent(15, DisableText);
            builder.CloseElement();
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", ActiveStateClasse);
            builder.AddContent(18, ActiveText);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
