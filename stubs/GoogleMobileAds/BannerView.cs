// Stand-in for the Google Mobile Ads banner (GoogleMobileAds.Api.BannerView): no ad ever loads, so
// nothing is shown and no event is raised; LoadAd only logs the request.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Debug.Log("BannerView.LoadAd " + adUnitId + ": no ad (ad stand-in)"); }
        public void Show() { }
        public void Destroy() { }
    }
}
