using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Arguments passed in a failed to load ad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : System.EventArgs
    {
        /// <summary>
        /// The error message explaining the event.
        /// </summary>
        public string Message { get; set; }
    }
}
