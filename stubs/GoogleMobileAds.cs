// Stand-in for the ad network (GoogleMobileAds.Api, and the AppLovin SDK it mediates): nothing is
// requested from outside. LoadAd answers OnAdLoaded on a later frame (OnAdFailedToLoad while a test
// has turned Ad.Fill off; nothing once the ad is destroyed); Show raises OnAdOpening, then
// for a rewarded video OnAdStarted and OnAdRewarded, then OnAdClosed; banners and interstitials
// print when they show or hide.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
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

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
    }

    public enum AdPosition
    {
        Bottom,
        Center
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize("banner");
        public static readonly AdSize MediumRectangle = new AdSize("medium rectangle");
        readonly string name;

        AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public abstract class Ad
    {
        /// <summary>Whether the network fills a request; only a test's own call turns it off.</summary>
        public static bool Fill = true;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        protected bool loaded;
        protected bool destroyed;

        protected void Load()
        {
            Engine.Later(() =>
            {
                if (destroyed)
                    return;
                if (!Fill)
                {
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no fill" });
                    return;
                }
                loaded = true;
                Raise(OnAdLoaded);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected void Open()
        {
            loaded = false;
            Raise(OnAdOpening);
        }

        protected void Close()
        {
            Raise(OnAdClosed);
        }
    }

    public class BannerView : Ad
    {
        readonly AdSize size;
        readonly AdPosition position;

        /// <summary>
        /// adUnitId is ignored here, unlike the SDK, which requests ads for that unit.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.size = size;
            this.position = position;
        }

        /// <summary>
        /// The request is ignored here, unlike the SDK, which sends its targeting with the ad
        /// request.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Console.WriteLine("ad: {0} banner ({1}) shown", position, size);
        }

        public void Hide()
        {
            Console.WriteLine("ad: {0} banner ({1}) hidden", position, size);
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Open();
            Console.WriteLine("ad: interstitial shown");
            Console.WriteLine("ad: interstitial closed");
            Close();
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        static RewardBasedVideoAd instance;

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        /// <summary>
        /// This stub never raises OnAdLeavingApplication; the SDK raises it when a tap on the ad
        /// leaves the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        /// <summary>The video plays to its end: the player is rewarded, then it closes.</summary>
        public void Show()
        {
            Open();
            Raise(OnAdStarted);
            Console.WriteLine("ad: rewarded video played");
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Reward());
            Close();
        }
    }
}

public static class AppLovin
{
    public static void InitializeSdk()
    {
        Console.WriteLine("ad: mediation network initialized");
    }
}
