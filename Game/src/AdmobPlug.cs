/*
 * One access point to the advert plug-in: a standard banner for the game's ad unit, at the top of
 * the screen.
 */
using GoogleMobileAds.Api;

public class AdmobPlug
{
    private const string AD_UNIT_ID = "YOUR_AD_UNIT_ID";

    private static AdmobPlug _instance;
    private BannerView _bannerView;

    public static AdmobPlug Get()
    {
        if (_instance == null)
            _instance = new AdmobPlug();
        return _instance;
    }

    public void RequestBanner()
    {
        _bannerView = new BannerView(AD_UNIT_ID, AdSize.Banner, AdPosition.Top);
        _bannerView.LoadAd(new AdRequest.Builder().Build());
    }
}
