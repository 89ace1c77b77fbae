using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Privivan.Blazor.Components.Inputs
{
    /// <summary>
    /// The loading indicator that InputTextComponent shows while an async validation of its field
    /// runs; the stylesheet's .loader rule draws it as a turning ring.
    /// </summary>
    public class Loader : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "loader");
            builder.CloseElement();
        }
    }
}
