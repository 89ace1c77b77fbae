using Privivan.Blazor.Components.Extensions;
using Privivan.Blazor.Components.Icon;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Privivan.Blazor.Components.CallToAction
{
    /// <summary>
    /// Call To Action that display either a Button or a Link.
    /// For a button, it behave like a button.
    /// For a link, Href is mandatory, and it behave like a link.
    /// </summary>
    public partial class CallToAction : ComponentBase
    {
        /// <summary>
        /// Used only when ButtonLink is set, to force a full page load to Href from a button.
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Type of the CTA
        /// <example>CtaType="Link"</example>
        /// </summary>
        [Parameter]
        public CtaType CtaType { get; set; } = CtaType.Button;

        /// <summary>
        /// Class names come from the enum member name lowered, so CtaType.Link gives "cta-link";
        /// renaming a member changes the CSS class it maps to.
        /// </summary>
        private string TypeClass => "cta-" + CtaType.ToString().ToLower();

        /// <summary>
        /// Size of the CTA
        /// <example>CtaSize="Large"</example>
        /// </summary>
        [Parameter]
        public CtaSize CtaSize { get; set; } = CtaSize.Medium;

        /// <summary>
        /// CtaSize.SmallMedium yields "cta-smallmedium", so stylesheet selectors must match the
        /// lowered member names.
        /// </summary>
        private string SizeClass => "cta-" + CtaSize.ToString().ToLower();

        /// <summary>
        /// Style of the CTA
        /// </summary>
        [Parameter]
        public CtaStyle? CtaStyle { get; set; }

        /// <summary>
        /// CtaStyle is filled in by SetParametersAsync before rendering, so this never yields
        /// "cta-" from a null style at render time.
        /// </summary>
        private string StyleClass => "cta-" + CtaStyle.ToString().ToLower();

        /// <summary>
        /// Text of the CTA
        /// </summary>
        [Parameter]
        public string CtaText { get; set; }

        /// <summary>
        /// Set once the arrow has been clicked at least once and never reset here, so ArrowButton
        /// can tell first render from a user toggle.
        /// </summary>
        private bool _arrowClicked = false;
        private bool _displayArrow = false;
        /// <summary>
        /// Visible of the CTA
        /// </summary>
        [Parameter]
        public bool CtaVisible { get; set; } = true;

        /// <summary>
        /// Hiding is done through a class, so the element stays in the markup when CtaVisible is
        /// false.
        /// </summary>
        private string VisibleClass => CtaVisible ? string.Empty : "hidden";

        /// <summary>
        /// Click cta callback
        /// <example>OnClick="MyMethod"</example>
        /// </summary>
        [Parameter]
        public EventCallback OnClick { get; set; }
        /// <summary>
        /// Blur cta callback
        /// <example>OnBlur="MyMethod"</example>
        /// </summary>
        [Parameter]
        public EventCallback OnBlur { get; set; }
        /// <summary>
        /// Find if the arrow is open or not
        /// <example>DisplayArrowChanged="SetIsOpenArrow"</example>
        /// <example>  @bind-DisplayArrow="IsOpen"</example>
        /// </summary>
        [Parameter]
        public EventCallback<bool> DisplayArrowChanged { get; set; }

        /// <summary>
        /// Display an arrow cta if true, or not if false
        /// <example>ArrowCta="true"</example>
        /// </summary>
        [Parameter]
        public bool ArrowCta { get; set; } = false;
        /// <summary>
        /// Handle the blur of the cta if true, or not if false
        /// <example>AllowBlur="true"</example>
        /// </summary>
        [Parameter]
        public bool AllowBlur { get; set; } = true;

        /// <summary>
        /// CTA Icon
        /// <example>CtaIcon="Look There Icon"</example>
        /// </summary>
        [Parameter]
        public Icons? CtaIcon { get; set; }

        /// <summary>
        /// Icon position default is left
        /// <example>CtaIconPosition="Top"</example>
        /// </summary>
        [Parameter]
        public CtaIconPosition CtaIconPosition { get; set; } = CtaIconPosition.Left;

        public string IconPositionClass => "cta-" + CtaIconPosition.ToString().ToLower();

        /// <summary>
        /// Color style of the CTA Icon
        /// <example>CtaIconColor="Alternative"</example>
        /// </summary>
        [Parameter]
        public IconStyle? CtaIconColor { get; set; }

        /// <summary>
        /// Color style of the CTA Arrow
        /// <example>CtaArrowColor="Primary"</example>
        /// </summary>
        [Parameter]
        public IconStyle CtaArrowColor { get; set; } = IconStyle.Secondary;

        /// <summary>
        /// Size of the CTA Icon and of the CTA Arrow
        /// <example>CtaIconSize="Large"</example>
        /// </summary>
        [Parameter]
        public IconSize CtaIconSize { get; set; } = IconSize.Medium;

        /// <summary>
        /// Mutliple input attributes
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }
        /// <summary>
        /// Reverse UnderLine animation (default : left to right)
        /// </summary>
        [Parameter]
        public bool Reversed { get; set; }

        /// <summary>
        /// Button component is an "a" tag, even if it has a class button, activate this pralameter
        /// <example>ButtonLink="true"</example>
        /// </summary>
        [Parameter]
        public bool ButtonLink { get; set; }

        /// <summary>
        /// Childs of Cta have PointerEvents on Cta CssClass
        /// <example>ActiveChildsEventPointer="true"</example>
        /// </summary>
        [Parameter]
        public bool ActiveChildsEventPointer { get; set; } = false;

        /// <summary>
        /// The no-pointer-events class is applied by default; children receive pointer events only
        /// when ActiveChildsEventPointer is true.
        /// </summary>
        private string ActiveChildsEventPointerClass => ActiveChildsEventPointer ? string.Empty : "no-childs-pointer-events";

        /// <summary>
        /// Disable Cta CssClass on hover
        /// <example>DisabledHoverStyle="true"</example>
        /// </summary>
        [Parameter]
        public bool DisabledHoverStyle { get; set; } = false;
        private string DisabledHoverClass => DisabledHoverStyle ? "cta-no-hover-style" : string.Empty;

        /// <summary>
        /// Disable Cta CssClass on ative
        /// <example>DisabledAtiveStyle="true"</example>
        /// </summary>
        [Parameter]
        public bool DisabledAtiveStyle { get; set; } = false;
        private string DisabledAtiveClass => DisabledAtiveStyle ? "cta-no-active-style" : string.Empty;



        /// <summary>
        /// Values are read from the captured unmatched attributes, so "class", "disabled", "href",
        /// "target" and "id" are consumed here and written back explicitly in the markup.
        /// </summary>
        private string CssClass =>
            AdditionalAttributes.GetAttribute<string>("class", string.Empty);

        /// <summary>
        /// Disabled drives both the disabled attribute and the "disabled" class, and blocks
        /// ButtonLink navigation.
        /// </summary>
        private bool Disabled =>
            AdditionalAttributes.GetAttribute<bool>("disabled", false);

        private string DisabledClass => Disabled ? "disabled" : string.Empty;
        private string ReversedClass => Reversed ? "reversed" : string.Empty;

        /// <summary>
        /// Defaults that depend on CtaType are resolved after the base call, because CtaType is
        /// only known once parameters are assigned.
        /// </summary>
        public override async Task SetParametersAsync(ParameterView parameters)
        {
            await base.SetParametersAsync(parameters);

            // Only a null style is replaced: buttons default to Primary and links to Secondary,
            // and an explicit style is always kept.
            if (CtaStyle == null)
                CtaStyle = CtaType == CtaType.Button ? Privivan.Blazor.Components.CallToAction.CtaStyle.Primary : Privivan.Blazor.Components.CallToAction.CtaStyle.Secondary;

            // The icon colour is the inverse pairing: buttons get a Secondary icon and links a
            // Primary one. The markup reads CtaIconColor.Value, which relies on this fill.
            if (CtaIconColor == null)
                CtaIconColor = CtaType == CtaType.Button ? IconStyle.Secondary : IconStyle.Primary;
        }

        /// <summary>
        /// Order matters: the user callback runs first, then the arrow toggles, then navigation. A
        /// forced reload would discard any later state.
        /// </summary>
        private async Task InternalOnClick()
        {
            if (OnClick.HasDelegate)
                await OnClick.InvokeAsync();

            // Each click flips the arrow state and reports the new value, which keeps
            // @bind-DisplayArrow in step with the component.
            if(ArrowCta)
            {
                _arrowClicked = true;
                _displayArrow = !_displayArrow;
                await DisplayArrowChanged.InvokeAsync(_displayArrow);

            }
            // Reached only from the button branch, so navigation happens just when ButtonLink
            // makes an href-bearing CTA render as a button.
            if (!string.IsNullOrEmpty(Href) && !Disabled && ButtonLink)
                NavigationManager.NavigateTo(Href, true);
            


        }
        /// <summary>
        /// When AllowBlur is false, neither OnBlur nor the arrow closing runs, so an open arrow
        /// stays open on focus loss.
        /// </summary>
        private async Task InternalOnBlur()
        {
            if(AllowBlur)
            {
                if (OnBlur.HasDelegate)
                    await OnBlur.InvokeAsync();
                if (ArrowCta)
                {
                    // Blur always closes the arrow, even if it is already closed, and still raises
                    // DisplayArrowChanged with false.
                    _displayArrow = false;
                    await DisplayArrowChanged.InvokeAsync(_displayArrow);

                }
            }
                
               
        }

        /// <summary>
        /// It starts null, so the underline has no enter or leave animation class until the first
        /// mouse event.
        /// </summary>
        private string LineAnimationClass { get; set; }

        private void OnMouseEnter(EventArgs args) => LineAnimationClass = "enter";

        private void OnMouseLeave(EventArgs args) => LineAnimationClass = "leave";

        private string Target =>
           AdditionalAttributes.GetAttribute<string>("target", string.Empty);

        private string Href =>
            AdditionalAttributes.GetAttribute<string>("href", string.Empty);

        private string Id =>
           AdditionalAttributes.GetAttribute<string>("id", string.Empty);

        /// <summary>
        /// Public so a parent holding a component reference can close the arrow. Like blur, it
        /// raises false even if the arrow is already closed.
        /// </summary>
        public async Task CloseArrowCta()
        {
            if (ArrowCta )
            {
                _displayArrow = false;
                await DisplayArrowChanged.InvokeAsync(_displayArrow);
            }
        }
       
    }
}
