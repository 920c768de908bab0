/*
 * Unknown is 0, so a default value means no gender given.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender used for ad targeting.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
