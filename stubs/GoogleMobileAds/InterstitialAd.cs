// Stand-in for the Google Mobile Ads interstitial (GoogleMobileAds.Api.InterstitialAd): no ad ever
// loads, IsLoaded is false, Show does nothing and no event is raised; LoadAd only logs the request.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string adUnitId;

#pragma warning disable 67 // never raised: no ad is ever loaded or shown
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore 67

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Debug.Log("InterstitialAd.LoadAd " + adUnitId + ": no ad (ad stand-in)"); }
        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }
}
