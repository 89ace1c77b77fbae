/*
 * Renders one div that shows the SVG that IconsManager returns for Icon, with a class list built
 * from the size, style and disable parameters plus any class the caller passed. Clicks on the div
 * go through InternalOnClick, which drops them while Disabled or _isBlocked is true and otherwise
 * forwards them to OnClick. The caller's "class" is merged into the built list. Other unmatched
 * attributes are copied onto the div as they are.
 */
using Privivan.Blazor.Components.Extensions;
using Microsoft.AspNetCore.Components;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

namespace Privivan.Blazor.Components.Icon
{
    public class IconComponent : ComponentBase
    {
        private bool _isBlocked = false;

        [Parameter]
        public IconSize Size { get; set; } = IconSize.Medium;

        [Parameter]
        public IconStyle IconStyle { get; set; } = IconStyle.Primary;

        [Parameter]
        public bool DisabledHoverStyle { get; set; } = false;

        [Parameter]
        public bool DisabledAtiveStyle { get; set; } = false;

        [Parameter]
        public bool Disabled { get; set; } = false;

        [Parameter]
        public Icons Icon { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public bool? DisabledHoverByCtaStyle { get; set; } = null;

        [Parameter]
        public bool? DisabledAtiveByCtaStyle { get; set; } = null;

        private string CssClass => AdditionalAttributes.GetAttribute("class", string.Empty);

        private string DisabledClass => Disabled ? "icon-disabled" : string.Empty;

        /// <summary>
        /// The enum name is lowercased, so IconSize.Medium becomes "icon-medium".
        /// </summary>
        private string SizeClass => $"icon-{Size.ToString().ToLower()}";

        private string ColorClass => $"icon-{IconStyle.ToString().ToLower()}";

        /// <summary>
        /// Setting cursor to default here makes a blocked icon stop looking clickable.
        /// </summary>
        private string CursorStyle => _isBlocked ? "cursor: default;" : string.Empty;

        private string DisabledHoverClass => DisabledHoverStyle ? "icon-no-hover-style" : string.Empty;

        private string DisabledAtiveClass => DisabledAtiveStyle ? "icon-no-active-style" : string.Empty;

        /// <summary>
        /// Only an explicit true adds the class. Both null and false yield an empty string.
        /// </summary>
        private string DisabledHoverByCtaClass => DisabledHoverByCtaStyle is not null && DisabledHoverByCtaStyle.Value == true ? "icon-no-hover-style-by-cta" : string.Empty;

        private string DisabledAtiveByCtaClass => DisabledAtiveByCtaStyle is not null && DisabledAtiveByCtaStyle.Value == true ? "icon-no-active-style-by-cta" : string.Empty;

        /// <summary>
        /// "class" is removed because AddMultipleAttributes runs after the merged class attribute
        /// and would otherwise replace it. This yields null when no unmatched attributes were
        /// captured.
        /// </summary>
        private IReadOnlyDictionary<string, object> InternalAdditionalAttributes => AdditionalAttributes?.Where(w => w.Key != "class").ToDictionary(k => k.Key, v => v.Value);

        private async Task InternalOnClick()
        {
            // A disabled or blocked icon still receives the DOM click, but OnClick is skipped.
            if (_isBlocked || Disabled) return;

            if (OnClick.HasDelegate)
            {
                await OnClick.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, InternalOnClick));
            builder.AddAttribute(2, "style", CursorStyle);
            // Unused flags add empty parts, which leave extra spaces. Browsers ignore repeated
            // whitespace in a class list.
            builder.AddAttribute(3, "class", "icon " + SizeClass + " " + ColorClass + " " + CssClass + " " + DisabledHoverClass + " " + DisabledAtiveClass + "  " + DisabledHoverByCtaClass + " " + DisabledAtiveByCtaClass + " " + DisabledClass);
            builder.AddMultipleAttributes(4, InternalAdditionalAttributes);
            builder.AddContent(5, IconsManager.GetSvg(Icon));
            builder.CloseElement();
        }
    }
}
