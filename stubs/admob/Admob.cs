// Stand-in for the admob ad network: ads print that they showed, videos load at once and play to their end.
using UnityEngine;

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onRewarded = "onRewarded";
    }

    public class Admob
    {
        public AdmobEventHandler rewardedVideoEventHandler;

        /// <summary>
        /// Each caller gets its own network link.
        /// </summary>
        public static Admob Instance() => new Admob();

        public void initAdmob(string bannerID, string fullID)
        {
        }

        public void loadInterstitial()
        {
        }

        public void showInterstitial() => Engine.Print("ad interstitial shown");

        public void loadRewardedVideo(string rewardedVideoID)
        {
            Engine.Print("ad rewarded video loaded");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdLoaded, rewardedVideoID);
        }

        public void showRewardedVideo()
        {
            Engine.Print("ad rewarded video shown");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onRewarded, "");
        }
    }
}
