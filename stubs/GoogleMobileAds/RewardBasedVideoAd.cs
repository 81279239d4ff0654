// Stand-in for the Google Mobile Ads rewarded video (GoogleMobileAds.Api.RewardBasedVideoAd): one
// instance, no video ever loads, IsLoaded is false, Show does nothing and no event is raised; LoadAd only
// logs the request. The scripts' own not-loaded branch then hands out the reward.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

#pragma warning disable 67 // never raised: no video is ever loaded or shown
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) { Debug.Log("RewardBasedVideoAd.LoadAd " + adUnitId + ": no ad (ad stand-in)"); }
        public bool IsLoaded() { return false; }
        public void Show() { }
    }
}
