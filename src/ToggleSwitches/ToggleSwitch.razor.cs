/*
 * Renders a checkbox inside a "switch" label with a slider span, bound both ways to Value. The
 * onchange binder converts the checkbox state and assigns Value, whose setter stores it and raises
 * ValueChanged only when it differs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Privivan.Blazor.Components.ToggleSwitches
{
    /// <summary>
    /// A custom html/css toggle
    /// </summary>
    public class ToggleSwitch: ComponentBase
    {
        bool _value;
        [Parameter] public EventCallback<bool> ValueChanged { get; set; }
        [Parameter]public bool Value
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

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "switch");
            // Clicks on the switch do not propagate to enclosing elements.
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "checkbox");
            builder.AddAttribute(5, "checked", BindConverter.FormatValue(Value));
            builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, newValue => Value = newValue, Value));
            // Tells the renderer that the change handler updates "checked", so the box's checked
            // state follows Value.
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n  <span class=\"slider round\"></span>");
            builder.CloseElement();
        }

    }
}
