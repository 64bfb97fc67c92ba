/*
 * Wraps two ad services: Unity Ads for rewarded videos and AdMob for three bottom banners and one
 * interstitial. Start initializes both services and requests every AdMob ad up front. Banners are
 * loaded hidden, so callers only toggle their visibility. Rewarded shows store the caller's
 * success and failure delegates in shared fields that ShowAdsResult later invokes, so a newer show
 * request replaces the delegates of an earlier one. Interstitials are replaced after each close,
 * and OnApplicationQuit destroys every AdMob object still held.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
    static string gameId = "YOUR_UNITY_ADS_GAME_ID";
    static string appId = "YOUR_ADMOB_APP_ID";
    static string loadingBannerId = "YOUR_LOADING_BANNER_UNIT_ID";
    static string gameOverBannerId = "YOUR_GAME_OVER_BANNER_UNIT_ID";
    static string optionBannerId = "YOUR_OPTION_BANNER_UNIT_ID";
    static string interstitialId = "YOUR_INTERSTITIAL_UNIT_ID";
    BannerView loadingBanner;
    BannerView gameOverBanner;
    BannerView optionBanner;
    InterstitialAd interstitialAds;

    Commons.SimpleDelegate adsCallback;
    Commons.SimpleDelegate failCallback;

    string reviveId = "continuereward";

    /// <summary>
    /// Resolves through GAMEManager rather than a field of its own, so it returns whatever adsMgr
    /// that manager currently holds.
    /// </summary>
    public static AdsManager instance {
        get {
            return GAMEManager.instance.adsMgr;
        }
    }
    void Start () {
        // Debug builds overwrite the static AdMob unit ids before InitAds reads them; the Unity
        // Ads game id and the AdMob app id stay unchanged.
        if (Debug.isDebugBuild) {
            loadingBannerId = "ca-app-pub-3940256099942544/6300978111";
            gameOverBannerId = "ca-app-pub-3940256099942544/6300978111";
            optionBannerId = "ca-app-pub-3940256099942544/6300978111";
            interstitialId = "ca-app-pub-3940256099942544/1033173712";
        }
        InitAds ();
    }
    void OnApplicationQuit () {
        if (loadingBanner != null) {
            loadingBanner.Destroy ();
        }
        if (gameOverBanner != null) {
            gameOverBanner.Destroy ();
        }
        if (optionBanner != null) {
            optionBanner.Destroy ();
        }
        if (interstitialAds != null) {
            interstitialAds.Destroy ();
        }
    }
    public virtual void InitAds ()
    {
        Advertisement.Initialize (gameId);
        MobileAds.Initialize (appId);
        RequestBannerAds ();
        RequestInterstitialAds ();
    }

    void RequestBannerAds ()
    {
        AdRequest request = new AdRequest.Builder ().Build ();
        // All three banners share one request and are hidden right after LoadAd, so nothing
        // appears until one of the Show methods is called.
        loadingBanner = new BannerView (loadingBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        if (loadingBanner != null) {
            // Load a banner ad.
            loadingBanner.LoadAd (request);
            loadingBanner.Hide ();
        }
        gameOverBanner = new BannerView (gameOverBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        if (gameOverBanner != null) {
            // Load a banner ad.
            gameOverBanner.LoadAd (request);
            gameOverBanner.Hide ();
        }
        optionBanner = new BannerView (optionBannerId, AdSize.SmartBanner, AdPosition.Bottom);
        if (optionBanner != null) {
            // Load a banner ad.
            optionBanner.LoadAd (request);
            optionBanner.Hide ();
        }
    }
    void RequestInterstitialAds ()
    {
        interstitialAds = new InterstitialAd (interstitialId);
        AdRequest request = new AdRequest.Builder ().Build ();
        if (interstitialAds != null) {
            // Each new interstitial gets its own close handler, and that handler destroys it and
            // requests the next one.
            interstitialAds.OnAdClosed += OnAdsClose;
            interstitialAds.LoadAd (request);
        }
    }

    public virtual void ShowReviveAds (Commons.SimpleDelegate callback, Commons.SimpleDelegate rejectCallback = null)
    {
        // If the placement is not ready, the service is initialized again and readiness is checked
        // once more; a placement that is still not ready calls rejectCallback at once instead of
        // showing.
        if (!Advertisement.IsReady (reviveId)) {
            Advertisement.Initialize (gameId);
        }
        if (Advertisement.IsReady (reviveId)) {
            // Stored for ShowAdsResult; they stay set after the ad ends and are overwritten by the
            // next show.
            adsCallback = callback;
            failCallback = rejectCallback;

            var option = new ShowOptions {
                resultCallback = ShowAdsResult
            };
            Advertisement.Show (reviveId, option);
        } else if (rejectCallback != null) {
            rejectCallback ();
        }
    }

    /// <summary>
    /// Same flow as ShowReviveAds but for any placement id, and rejectCallback has no default.
    /// </summary>
    public virtual void ShowEffecterAds (string adsId, Commons.SimpleDelegate callback, Commons.SimpleDelegate rejectCallback)
    {
        if (!Advertisement.IsReady (adsId)) {
            Advertisement.Initialize (gameId);
        }
        if (Advertisement.IsReady (adsId)) {
            adsCallback = callback;
            failCallback = rejectCallback;

            var option = new ShowOptions {
                resultCallback = ShowAdsResult
            };
            Advertisement.Show (adsId, option);
        } else if (rejectCallback != null) {
            rejectCallback ();
        }
    }

    public virtual void ShowLoadingBanner ()
    {
        if (loadingBanner != null) {
            loadingBanner.Show ();
        }
    }
    public virtual void ShowGameOverBanner ()
    {
        if (gameOverBanner != null) {
            gameOverBanner.Show ();
        }
    }
    public virtual void ShowOptionBanner ()
    {
        if (optionBanner != null) {
            optionBanner.Show ();
        }
    }
    /// <summary>
    /// Hides all three banners, so one call clears whichever banner is showing.
    /// </summary>
    public virtual void HideBanner ()
    {
        if (loadingBanner != null) {
            loadingBanner.Hide ();
        }
        if (gameOverBanner != null) {
            gameOverBanner.Hide ();
        }
        if (optionBanner != null) {
            optionBanner.Hide ();
        }
    }

    /// <summary>
    /// When the interstitial has not finished loading, it is discarded and a new one is requested,
    /// and nothing is shown on this call; a null interstitial restarts full initialization, which
    /// also recreates all banners.
    /// </summary>
    public virtual void ShowInterstitialAds ()
    {
        if (interstitialAds != null) {
            if (!interstitialAds.IsLoaded ()) {
                interstitialAds.Destroy ();
                RequestInterstitialAds ();
            } else {
                interstitialAds.Show ();
            }
        } else {
            InitAds ();
        }
    }
    /// <summary>
    /// Finished runs the success delegate; Skipped and Failed both run the failure delegate, so
    /// skipping a rewarded ad earns nothing.
    /// </summary>
    void ShowAdsResult (ShowResult result)
    {
        switch (result) {
        case ShowResult.Finished:
            if (adsCallback != null) {
                adsCallback ();
            }
            break;

        case ShowResult.Skipped:
        case ShowResult.Failed:
            if (failCallback != null) {
                failCallback ();
            }
            break;
        }
    }
    /// <summary>
    /// An interstitial is shown once, so it is destroyed and a new one is requested.
    /// </summary>
    void OnAdsClose (object sender, EventArgs args)
    {
        interstitialAds.Destroy ();
        RequestInterstitialAds ();
    }
}
