namespace Privivan.Blazor.Components.CallToAction
{
    /// <summary>
    /// Style of the CTA
    /// </summary>
    public enum CtaStyle
    {
        /// <summary>
        /// Primary and Secondary are the defaults picked by CtaType. Underline also renders the
        /// animated line under the text.
        /// </summary>
        Primary,
        Secondary,
        Menu,
        Disabled,
        Underline,
        Error,
        Topburger,
        Middleburger,
        Bottomburger
    }
}
