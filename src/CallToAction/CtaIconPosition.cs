namespace Privivan.Blazor.Components.CallToAction
{
    /// <summary>
    /// Position of the CTA Icon
    /// </summary>
    public enum CtaIconPosition
    {
        /// <summary>
        /// Center
        /// </summary>
        Center,
        /// <summary>
        /// Top
        /// </summary>
        Top,
        /// <summary>
        /// Left
        /// </summary>
        Left,
        /// <summary>
        /// Right
        /// </summary>
        Right,
        /// <summary>
        /// Bottom
        /// </summary>
        Bottom
    }
}
