// Stand-in for the Google Mobile Ads plug-in's request types (GoogleMobileAds.Api.AdRequest and its
// Builder, AdSize, AdPosition, Reward): plain values, since the ad stand-in never loads an ad.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize() { }
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
