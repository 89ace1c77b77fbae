namespace Privivan.Blazor.Components.CallToAction
{
    /// <summary>
    /// Type of the CTA
    /// </summary>
    public enum CtaType
    {
        /// <summary>
        /// Button
        /// </summary>
        Button,
        /// <summary>
        /// Link
        /// </summary>
        Link
    }
}
