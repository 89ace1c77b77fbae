/*
 * Lists the CTA size choices; CallToAction lowercases the chosen name into a CSS class, so
 * MediumBig becomes "cta-mediumbig", defaulting to Medium.
 */
namespace Privivan.Blazor.Components.CallToAction
{
    /// <summary>
    /// Size of the CTA
    /// </summary>
    public enum CtaSize
    {
        SmallAround,
        ExtraSmall,
        Small,
        SmallMedium,
        SmallBig,
        Medium,
        MediumMedium,
        MediumBig,
        Large,
        LargeBig,
        LargeMedium,
        ExtraLarge,
        ExtraLargeBig,
        ExtraLargeMedium,
        MediumBurger
    }
}
