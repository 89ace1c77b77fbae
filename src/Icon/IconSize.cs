namespace Privivan.Blazor.Components.Icon
{
    /// <summary>
    /// Icon Size
    /// </summary>
    public enum IconSize
    {
        /// <summary>
        /// Small
        /// </summary>
        Small,
        /// <summary>
        /// Medium
        /// </summary>
        Medium,
        /// <summary>
        /// Large
        /// </summary>
        Large,
        /// <summary>
        /// ExtraLarge
        /// </summary>
        ExtraLarge,
        /// <summary>
        /// Giant
        /// </summary>
        Giant,
        /// <summary>
        /// ExtraGiant
        /// </summary>
        ExtraGiant
    }
}
