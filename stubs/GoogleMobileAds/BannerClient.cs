/*
 * A plain stand-in for the Google Mobile Ads plug-in's banner client: no advert network, it prints
 * each call a device's client would be asked to do.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    internal class BannerClient : IGoogleMobileAdsBannerClient
    {
        private string _adUnitId;
        private AdPosition _position;

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _position = position;
            Debug.Log("ads: banner " + adUnitId + " " + adSize.Width + "x" + adSize.Height + " created at " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("ads: banner " + _adUnitId + " requested at " + _position);
        }

        public void ShowBannerView()
        {
            Debug.Log("ads: banner " + _adUnitId + " shown");
        }

        public void HideBannerView()
        {
            Debug.Log("ads: banner " + _adUnitId + " hidden");
        }

        public void DestroyBannerView()
        {
            Debug.Log("ads: banner " + _adUnitId + " destroyed");
        }
    }
}
