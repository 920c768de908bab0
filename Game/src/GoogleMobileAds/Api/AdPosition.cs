/*
 * Explicit values 0 and 1 fix each position's underlying integer.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Where a banner is placed on the screen.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1
    }
}
