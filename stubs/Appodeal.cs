// Stand-in for the Appodeal ad service: an interstitial only prints that it was shown, and a
// rewarded video plays through at once to the registered listener.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;
        static IRewardedVideoAdListener listener;

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoListener) => listener = rewardedVideoListener;

        public static bool show(int adType)
        {
            Console.WriteLine(adType == INTERSTITIAL ? "Ad: interstitial shown" : "Ad: rewarded video shown");
            if (adType == REWARDED_VIDEO && listener != null)
            {
                listener.onRewardedVideoShown();
                listener.onRewardedVideoFinished(0, "");
                listener.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}
