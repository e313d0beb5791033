/*
 * Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api). Nothing is fetched: a load is
 * answered on a later frame with OnAdLoaded, and each show prints a line. A rewarded video raises
 * OnAdRewarded and then OnAdClosed, or OnAdClosed alone when CloseNextEarly was set.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the plug-in starts the Mobile Ads SDK with this call.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        private bool shown, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The unit id, size and position are ignored here.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) =>
            Host.Later(() => { if (!destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty); });

        public void Show()
        {
            shown = true;
            Console.WriteLine("[ads] banner shown");
        }

        public void Destroy()
        {
            if (shown && !destroyed) Console.WriteLine("[ads] banner removed");
            destroyed = true;
        }
    }

    public class InterstitialAd
    {
        private bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Never raised here; the plug-in raises it when a load fails.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Host.Later(() => loaded = !destroyed);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            Host.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() => destroyed = true;
    }

    public class RewardBasedVideoAd
    {
        private bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        /// <summary>The next rewarded video is closed before its reward.</summary>
        public bool CloseNextEarly { get; set; }

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) => Host.Later(() => loaded = true);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            bool early = CloseNextEarly;
            CloseNextEarly = false;
            Console.WriteLine(early ? "[ads] rewarded video shown, closed early" : "[ads] rewarded video shown");
            Host.Later(() =>
            {
                // The reward is fixed here; in the plug-in its type and amount come from the ad
                // unit's settings.
                if (!early) OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
