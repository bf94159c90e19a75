/*
 * Wraps the Appodeal SDK for interstitial, bottom-banner and non-skippable video ads, and receives
 * the SDK's callbacks for all three types. Start configures and initializes the SDK with AppId,
 * then registers this component as the listener for each type. The public Show methods display an
 * ad only when the SDK reports it as loaded. The string passed to ShowNonSkippableVideo is kept in
 * a field and broadcast through Messenger when the video finishes, so the caller chooses which
 * reward event fires.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdsScriptAppodeal : MonoBehaviour, INonSkippableVideoAdListener, IBannerAdListener, IInterstitialAdListener
{
    private string _message;

    public string AppId;

    void Start()
    {
        // Two networks are disabled by name before initialize, so the setting is already in place
        // when the SDK starts.
        Appodeal.disableNetwork("mmedia");
        Appodeal.disableNetwork("inmobi");

        Appodeal.disableLocationPermissionCheck();

        Appodeal.setTesting(false);
        // The ad types are OR-ed into one bit mask, so only these three types are requested.
        Appodeal.initialize(AppId, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.NON_SKIPPABLE_VIDEO);
        Appodeal.setNonSkippableVideoCallbacks(this);
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
    }

    public void ShowBanner()
    {
        // If no banner is loaded yet, nothing happens; onBannerLoaded and onBannerFailedToLoad
        // call this again, which acts as a retry.
        if (Appodeal.isLoaded(Appodeal.BANNER))
        {
            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }
    }
    public void HideBanner()
    {
        Appodeal.hide(Appodeal.BANNER_BOTTOM);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Tells the SDK that the app resumed each time it regains focus; losing focus calls
            // nothing.
            Appodeal.onResume();
        }
    }

    public void ShowInterstitial()
    {
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    public void ShowNonSkippableVideo(string message)
    {

        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
        {
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        }
        // Stored even when no video was loaded, so a later finished video broadcasts the most
        // recent message.
        _message = message;
    }

    #region Methods implementation

    #region InterstitialAd callback handlers
    public void onInterstitialClicked()
    {
        print("interstitial clicked");
    }
    public void onInterstitialClosed()
    {
        print("interstitial closed");
    }
    public void onInterstitialFailedToLoad()
    {
        print("interstitial failed to load");
    }
    public void onInterstitialLoaded(bool loaded)
    {
        if (loaded)
        {
            print("interstitial loaded");
        }
        else
        {
            print("interstitial not loaded yet");
        }
    }
    public void onInterstitialShown()
    {
        print("interstitial shown!");
    }
    #endregion
    #region BannerView callback handlers
    public void onBannerClicked()
    {
        print("banner clicked");
    }
    public void onBannerFailedToLoad()
    {
        print("banner failed to load");
        // Retries the show; ShowBanner does nothing while no banner is loaded.
        ShowBanner();
    }
    public void onBannerLoaded(bool loaded)
    {
        if (loaded)
        {
            print("banner loaded");
        }
        else
        {
            print("banner not loaded");
        }
        // Runs for both outcomes, so a banner appears as soon as the SDK reports one loaded.
        ShowBanner();
    }
    public void onBannerShown()
    {
        print("banner shown");
    }
    #endregion
    #region VideoAd callback handlers
    public void onNonSkippableVideoLoaded()
    {
        print("video loaded");
    }
    public void onNonSkippableVideoFailedToLoad()
    {
        print("video failed to load");
    }
    public void onNonSkippableVideoShown()
    {
        print("video shown");
    }

    public void onNonSkippableVideoClosed(bool closed)
    {
        print("video closed");
    }
    public void onNonSkippableVideoFinished()
    {
        print("video finished! Here's your reward!");
        // Broadcasts whatever ShowNonSkippableVideo last stored; if that was never called,
        // _message is still null.
        Messenger.Broadcast(_message);
    }
    public void onNonSkippableVideoExpired()
    {
        print("video expired");
    }
    #endregion
    #endregion
}
