/*
 * A plain stand-in for the Google Mobile Ads plug-in's public shape: a banner view hands its calls
 * on to a banner client, which prints them.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private IGoogleMobileAdsBannerClient _client = new BannerClient();

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _client.CreateBannerView(adUnitId, adSize, position);
        }

        public void LoadAd(AdRequest request)
        {
            _client.LoadAd(request);
        }
    }
}
