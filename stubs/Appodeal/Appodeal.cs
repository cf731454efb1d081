// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api / .Common). initialize loads the ad
// types it is given; show plays the ad at once, prints "[ads] ..." and reports shown, finished
// and closed to the listeners. As in the SDK, every type is cached again after a show unless
// setAutoCache turned that off for it.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel
        {
            None
        }

        /// <summary>
        /// For the host and tests: while true, no ad loads (the ad network has nothing to give),
        /// so isLoaded answers false and cache reports a failed load.
        /// </summary>
        public static bool NoFill;

        static bool initialized;
        static readonly HashSet<int> loaded = new HashSet<int>();
        static readonly HashSet<int> noAutoCache = new HashSet<int>();
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            // Only prints: the listener is never called here, whereas the SDK asks the user and
            // reports each permission's result to it.
            Console.WriteLine("[ads] request Android runtime permissions");
        }

        public static void disableLocationPermissionCheck()
        {
            Console.WriteLine("[ads] location permission check off");
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
            Console.WriteLine("[ads] storage permission check off");
        }

        public static void disableNetwork(string network)
        {
            Console.WriteLine("[ads] network " + network + " off");
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
        }

        /// <summary>
        /// The flag is ignored in this stub, unlike the SDK, which applies it to its ad requests.
        /// </summary>
        public static void setChildDirectedTreatment(bool value)
        {
        }

        /// <summary>
        /// The level is ignored here, while the SDK uses it to set how much it logs.
        /// </summary>
        public static void setLogLevel(LogLevel level)
        {
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            foreach (int type in new[] { INTERSTITIAL, REWARDED_VIDEO })
            {
                if ((adTypes & type) == type)
                {
                    if (autoCache)
                    {
                        noAutoCache.Remove(type);
                    }
                    else
                    {
                        noAutoCache.Add(type);
                    }
                }
            }
        }

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            initialized = true;
            Console.WriteLine("[ads] initialize types " + adTypes + ", consent " + hasConsent + ", app key " + appKey);
            cache(adTypes);
        }

        public static void onResume()
        {
        }

        public static void cache(int adTypes)
        {
            if (!initialized)
            {
                return;
            }
            if ((adTypes & INTERSTITIAL) == INTERSTITIAL)
            {
                Load(INTERSTITIAL);
            }
            if ((adTypes & REWARDED_VIDEO) == REWARDED_VIDEO)
            {
                Load(REWARDED_VIDEO);
            }
        }

        /// <summary>
        /// Loads complete at once, before cache or initialize returns, and always report precache
        /// as false; the SDK loads over the network and calls the listeners later.
        /// </summary>
        static void Load(int type)
        {
            if (NoFill)
            {
                loaded.Remove(type);
                if (type == INTERSTITIAL && interstitialListener != null)
                {
                    interstitialListener.onInterstitialFailedToLoad();
                }
                if (type == REWARDED_VIDEO && rewardedListener != null)
                {
                    rewardedListener.onRewardedVideoFailedToLoad();
                }
                return;
            }
            loaded.Add(type);
            if (type == INTERSTITIAL && interstitialListener != null)
            {
                interstitialListener.onInterstitialLoaded(false);
            }
            if (type == REWARDED_VIDEO && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoLoaded(false);
            }
        }

        public static bool isLoaded(int adTypes)
        {
            return !NoFill && loaded.Contains(adTypes);
        }

        public static bool canShow(int adTypes)
        {
            return initialized && isLoaded(adTypes);
        }

        /// <summary>
        /// Plays the ad at once. A rewarded video is watched to the end and reports its placement
        /// as the reward name, with an amount of 1.
        /// </summary>
        public static bool show(int adTypes, string placement)
        {
            // Every callback below runs before show returns, while the SDK calls them later, as
            // the ad appears and the user closes it.
            if (!canShow(adTypes))
            {
                return false;
            }
            loaded.Remove(adTypes);
            if (adTypes == INTERSTITIAL)
            {
                Console.WriteLine("[ads] interstitial " + placement);
                if (interstitialListener != null)
                {
                    interstitialListener.onInterstitialShown();
                    interstitialListener.onInterstitialClosed();
                }
            }
            else
            {
                Console.WriteLine("[ads] rewarded video " + placement);
                if (rewardedListener != null)
                {
                    rewardedListener.onRewardedVideoShown();
                    rewardedListener.onRewardedVideoFinished(1, placement);
                    rewardedListener.onRewardedVideoClosed(true);
                }
            }
            if (!noAutoCache.Contains(adTypes))
            {
                Load(adTypes);
            }
            return true;
        }
    }
}
