/*
 * Code-behind for a Blazor arrow button. It takes icon, size, style and hover/active parameters,
 * and builds a CSS class from whether the button is open and whether it has been clicked.
 */
using Privivan.Blazor.Components.Icon;
using Microsoft.AspNetCore.Components;

namespace Privivan.Blazor.Components.CallToAction;

public partial class ArrowButton : ComponentBase
{
    [Parameter] public bool IsOpen { get; set; }
    [Parameter] public bool IsClicked { get; set; }
    [Parameter] public bool SmallArrowSVG { get; set; }
    private string ArrowDirectionClass => IsOpen ? "up" : "down";
    private string IsClickedClass => IsClicked ? "" : "not-clicked";
    /// <summary>
    /// Joins the two state classes. For example, IsOpen true and IsClicked false gives "up
    /// not-clicked". When IsClicked is true, a trailing space is left, as in "down ".
    /// </summary>
    private string CssClass => ArrowDirectionClass + " " + IsClickedClass;
    
    [Parameter] public IconStyle ArrowButtonStyle { get; set; } = IconStyle.Secondary;
    [Parameter] public IconSize IconSize { get; set; } = IconSize.Medium;
    [Parameter] public Icons Icon { get; set; } = Icons.KeyboardArrowDown;
    [Parameter] public bool DisabledHoverStyle { get; set; } = false;
    [Parameter] public bool DisabledAtiveStyle { get; set; } = false;
}
