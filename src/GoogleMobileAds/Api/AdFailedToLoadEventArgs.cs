using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data raised when an ad fails to load. Message holds the error text.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error that arose when the ad failed to load.
        /// </summary>
        public string Message { get; set; }
    }
}
