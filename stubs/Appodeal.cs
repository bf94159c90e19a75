// Stands in for the Appodeal ad SDK for Unity (AppodealAds.Unity.Api and AppodealAds.Unity.Common).
// A plain stand-in written for this project: no network and no real ads. initialize "loads" the given
// ad types and show "shows" them; the SDK's callbacks reach the listeners on later frames of the engine.
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1, BANNER = 2, BANNER_BOTTOM = 4, NON_SKIPPABLE_VIDEO = 8;

        static int loaded, showing; // ad type flags (banner kept under BANNER)
        static IInterstitialAdListener interstitialListener;
        static IBannerAdListener bannerListener;
        static INonSkippableVideoAdListener videoListener;

        // A bottom banner is shown where the banner was loaded: both name the one banner.
        static int Kind(int adTypes) => (adTypes & BANNER_BOTTOM) != 0 ? (adTypes & ~BANNER_BOTTOM) | BANNER : adTypes;

        // Runs the action `frames` frames later.
        static void Later(int frames, Action action) =>
            Host.NextFrame(frames <= 1 ? action : () => Later(frames - 1, action));

        public static void initialize(string appKey, int adTypes)
        {
            int types = Kind(adTypes);
            Later(1, () =>
            {
                loaded |= types;
                if ((types & INTERSTITIAL) != 0) interstitialListener?.onInterstitialLoaded(true);
                if ((types & BANNER) != 0) bannerListener?.onBannerLoaded(true);
                if ((types & NON_SKIPPABLE_VIDEO) != 0) videoListener?.onNonSkippableVideoLoaded();
            });
        }

        public static bool isLoaded(int adTypes)
        {
            int types = Kind(adTypes);
            return types != 0 && (loaded & types) == types;
        }

        // A shown ad stays loaded, as the SDK caches the next one.
        public static bool show(int adTypes)
        {
            int type = Kind(adTypes);
            if (!isLoaded(type) || (showing & type & ~BANNER) != 0) return false; // one full-screen ad of a type at a time
            switch (type)
            {
                case BANNER:
                    if ((showing & BANNER) == 0) Later(1, () => bannerListener?.onBannerShown());
                    break;
                case INTERSTITIAL:
                    Later(1, () => interstitialListener?.onInterstitialShown());
                    Later(2, () => { showing &= ~INTERSTITIAL; interstitialListener?.onInterstitialClosed(); });
                    break;
                case NON_SKIPPABLE_VIDEO: // watched to the end
                    Later(1, () => videoListener?.onNonSkippableVideoShown());
                    Later(2, () => videoListener?.onNonSkippableVideoFinished());
                    Later(3, () => { showing &= ~NON_SKIPPABLE_VIDEO; videoListener?.onNonSkippableVideoClosed(true); });
                    break;
                default:
                    return false;
            }
            showing |= type;
            return true;
        }

        public static void hide(int adTypes) => showing &= ~(Kind(adTypes) & BANNER);

        public static void onResume() { }
        public static void setTesting(bool testing) { }
        public static void disableNetwork(string network) { }
        public static void disableLocationPermissionCheck() { }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        public static void setBannerCallbacks(IBannerAdListener listener) => bannerListener = listener;
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) => videoListener = listener;

        // Stand-in only (not the SDK's API): whether an ad of this type is on screen now, for the host and tests.
        // The banner from show until hide; an interstitial or video from show until its close callback.
        public static bool IsShowing(int adType) => (showing & Kind(adType)) != 0;

        internal static void ResetState()
        {
            loaded = showing = 0;
            interstitialListener = null;
            bannerListener = null;
            videoListener = null;
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool loaded);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IBannerAdListener
    {
        void onBannerLoaded(bool loaded);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool closed);
        void onNonSkippableVideoExpired();
    }
}
