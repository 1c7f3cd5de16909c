/*
 * Loads and shows Google Mobile Ads from one Unity component: a bottom banner, a centered
 * medium-rectangle house banner, an interstitial and a rewarded video. Awake stores the static
 * Instance and runs Init, which creates each ad and wires its event handlers. Flags record a show
 * or hide request made before an ad has loaded, and the OnAdLoaded handlers act on them once the
 * ad arrives. Closing an interstitial or a rewarded video reloads it and shows the bottom banner
 * again. Rewarded results reach the caller through one pending OnVideoFinished callback.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    /// <summary>
    /// success is true when OnAdRewarded fires, and false when the video fails to load or a later
    /// ShowVideo call replaces the pending callback.
    /// </summary>
    public delegate void OnVideoFinished(bool success);

    public static AdMob Instance { get; private set; }
    /// <summary>
    /// Set true only when a video loads with no pending show request; ShowVideo and load failures
    /// clear it.
    /// </summary>
    public bool IsVideoLoaded { get; private set; }

    private BannerView BannerBottom;
    private bool bannerInit;
    /// <summary>
    /// Starts true so the first loaded bottom banner appears; HideBanner sets it false if called
    /// before that load.
    /// </summary>
    private bool bannerShowOnLoad = true;

    private BannerView BannerPopup;
    private bool bannerHouseInit;
    private float bannerHouseLoadTime;

    private InterstitialAd BannerInterstitial;
    /// <summary>
    /// Set by ShowInterstitial when no ad is ready, so the next load shows it; cleared when the ad
    /// opens.
    /// </summary>
    private bool interstitialShowOnLoad;

    /// <summary>
    /// Set by ShowVideo when no video is loaded; the next OnAdLoaded consumes it and shows the
    /// video instead of marking it loaded.
    /// </summary>
    private bool showVideo;
    private OnVideoFinished onVideoFinished;
    private Action onVideoLoaded;
    private Action onVideoStarted;

    public void AddOnVideoLoaded(Action callback)
    {
        // Each call adds another handler; none are removed here.
        this.onVideoLoaded += callback;
    }

    public void AddOnVideoStarted(Action callback)
    {
        this.onVideoStarted += callback;
    }

    private AdRequest GetAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    private void Awake()
    {
        Instance = this;
        this.Init();
    }

    public void Init()
    {
        AppLovin.InitializeSdk();

        this.InitBanner();
        this.InitRewardVideo();
        this.InitHouseBanner();

        this.BannerInterstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        this.BannerInterstitial.LoadAd(this.GetAdRequest());

        this.BannerInterstitial.OnAdLoaded += (sender, e) =>
        {
            if (this.interstitialShowOnLoad)
            {
                this.BannerInterstitial.Show();
            }
        };

        this.BannerInterstitial.OnAdClosed += (sender, e) =>
        {
            this.BannerInterstitial.LoadAd(this.GetAdRequest());
            this.ShowBanner();
        };

        this.BannerInterstitial.OnAdOpening += (sender, e) =>
        {
            // Clearing on open keeps a later background reload from showing another interstitial
            // unasked.
            this.interstitialShowOnLoad = false;
        };
    }

    public void LoadVideo()
    {
        RewardBasedVideoAd.Instance.LoadAd(this.GetAdRequest(), "YOUR_REWARDED_VIDEO_AD_UNIT_ID");
    }

    private void InitRewardVideo()
    {
        var video = RewardBasedVideoAd.Instance;

        video.OnAdLoaded += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdLoaded");

            // A requested video is shown at once and stays marked unloaded, since it is being
            // consumed.
            if (this.showVideo)
            {
                this.IsVideoLoaded = false;
                this.showVideo = false;
                RewardBasedVideoAd.Instance.Show();
            }
            else
            {
                this.IsVideoLoaded = true;

                if (this.onVideoLoaded != null)
                {
                    this.onVideoLoaded.Invoke();
                }
            }
        };

        video.OnAdFailedToLoad += (sender, e) =>
        {
            this.IsVideoLoaded = false;
            // The caller is told false below, so the retry must not show the video.
            this.showVideo = false;
            Debug.LogFormat("Reward Video : OnAdFailedToLoad : {0}", e.Message);

            if (this.onVideoFinished != null)
            {
                this.onVideoFinished(false);
                this.onVideoFinished = null;
            }

            this.LoadVideo();
        };

        video.OnAdOpening += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdOpening");
            // Music stops while the video plays and resumes in OnAdClosed.
            SoundManager.Instance.bgm.Stop();
        };

        video.OnAdStarted += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdStarted");
        };

        video.OnAdRewarded += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdRewarded");

            if (this.onVideoFinished != null)
            {
                this.onVideoFinished(true);
                // Nulling after the call means the reward is reported once; a later failure or
                // ShowVideo will not call it again.
                this.onVideoFinished = null;
            }

        };

        video.OnAdClosed += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdClosed");
            this.ShowBanner();

            this.LoadVideo();
            SoundManager.Instance.bgm.Play();
        };

        video.OnAdLeavingApplication += (sender, e) =>
        {
            Debug.Log("Reward Video : OnAdLeavingApplication");
        };

        this.LoadVideo();
    }

    public void InitHouseBanner()
    {
        this.BannerPopup = new BannerView("YOUR_HOUSE_BANNER_AD_UNIT_ID", AdSize.MediumRectangle, AdPosition.Center);
        this.bannerHouseLoadTime = Time.time;

        this.BannerPopup.OnAdLoaded += (sender, e) =>
        {
            Debug.Log("HOUSE BANNER LOADED");
            this.bannerHouseInit = true;

            // The house banner opens as a popup only when the start panel is visible and no other
            // popup is open; otherwise the bottom banner is shown.
            if (StartPanel.Instance.Visible && BasePopup.PopupCount == 0)
            {
                HouseBannerPopup.Instance.Show();

            }else
            {
                ShowBanner();
            }
        };

        this.BannerPopup.OnAdFailedToLoad += (sender, e) =>
        {
            Debug.Log("HOUSE BANNER LOAD FAILED");
            // bannerHouseInit stays false after a failure, so ShowHouseBanner and HideHouseBanner
            // do nothing.
            this.BannerPopup.Destroy();
            ShowBanner();
        };

        this.BannerPopup.LoadAd(this.GetAdRequest());
        // Hidden straight after the load request so it stays out of view until something shows it.
        this.BannerPopup.Hide();
    }


    public void InitBanner()
    {
        // Each call replaces BannerBottom with a new view and new handlers.
        this.BannerBottom = new BannerView("YOUR_BOTTOM_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);

        this.BannerBottom.OnAdLoaded += (sender, e) =>
        {
            Debug.Log("BOTTOM BANNER LOADED");

            this.bannerInit = true;
            if (this.bannerShowOnLoad)
            {
                this.BannerBottom.Show();
            }
        };

        this.BannerBottom.OnAdFailedToLoad += (sender, e) =>
        {
            // bannerInit stays false, so the next ShowBanner call rebuilds and reloads the banner.
            this.bannerShowOnLoad = true;
            Debug.Log(e.Message);
        };

        this.BannerBottom.LoadAd(this.GetAdRequest());
    }

    public void ShowInterstitial()
    {
        if (this.BannerInterstitial.IsLoaded())
        {
            this.BannerInterstitial.Show();
        }
        else
        {
            this.BannerInterstitial.LoadAd(this.GetAdRequest());
            this.interstitialShowOnLoad = true;
        }
    }

    public void ShowBanner()
    {
        if (!this.bannerInit)
        {
            // Before the first successful load, showing means rebuilding and reloading the bottom
            // banner; the previous view is destroyed first.
            this.bannerShowOnLoad = true;
            this.BannerBottom.Destroy();
            this.InitBanner();
        }
        else
        {
            this.BannerBottom.Show();
        }
    }

    public void HideBanner()
    {
        // Before the first load, hiding only cancels the pending show-on-load.
        if (!this.bannerInit)
        {
            this.bannerShowOnLoad = false;
        }
        else
        {
            this.BannerBottom.Hide();
        }
    }

    public void ShowHouseBanner()
    {
        if (this.bannerHouseInit)
        {           
            this.BannerPopup.Show();            
        }
    }

    public void HideHouseBanner()
    {
        if (this.bannerHouseInit)
        {
            this.BannerPopup.Hide();
            // Destroying and resetting the flag means the house banner cannot be shown again until
            // InitHouseBanner runs.
            this.BannerPopup.Destroy();
            this.bannerHouseInit = false;
        }
    }

    public void ShowVideo(uint index, OnVideoFinished callback)
    {
        this.IsVideoLoaded = false;

        if (this.onVideoFinished != null)
        {
            // An earlier pending callback is answered with false before it is overwritten.
            this.onVideoFinished(false);
        }

        this.onVideoFinished = callback;

        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            if (this.onVideoStarted != null)
            {
                // onVideoStarted runs only on this immediate path; the deferred show in OnAdLoaded
                // does not invoke it.
                this.onVideoStarted.Invoke();
            }

            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            this.showVideo = true;
            // OnAdLoaded then sees showVideo and shows the video, or OnAdFailedToLoad reports
            // false to the callback.
            RewardBasedVideoAd.Instance.LoadAd(this.GetAdRequest(), "YOUR_REWARDED_VIDEO_AD_UNIT_ID");
        }
    }
}
