namespace Privivan.Blazor.Components.Icon
{
    /// <summary>
    /// Icon Styling
    /// </summary>
    public enum IconStyle
    {
        /// <summary>
        /// Primary
        /// </summary>
        Primary,
        /// <summary>
        /// Secondary
        /// </summary>
        Secondary,
        /// <summary>
        /// Alternative
        /// </summary>
        Alternative,
        /// <summary>
        /// Disabled
        /// </summary>
        Disabled,
        /// <summary>
        /// Information
        /// </summary>
        Information,
        /// <summary>
        /// Success
        /// </summary>
        Success,
        /// <summary>
        /// Warning
        /// </summary>
        Warning,
        /// <summary>
        /// Error
        /// </summary>
        Error,
        /// <summary>
        /// AroundPrimary
        /// </summary>
        AroundPrimary,
        /// <summary>
        /// AroundSecondary
        /// </summary>
        AroundSecondary,
        /// <summary>
        /// AroundTernary
        /// </summary>
        AroundTernary


    }
}
