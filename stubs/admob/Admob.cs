// Stand-in for the admob ad network: ads print that they showed, videos load at once and each plays once to its end.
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
        bool videoLoaded;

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
            videoLoaded = true;
            Engine.Print("ad rewarded video loaded");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdLoaded, rewardedVideoID);
        }

        public void showRewardedVideo()
        {
            if (!videoLoaded)
            {
                return;
            }

            videoLoaded = false;
            Engine.Print("ad rewarded video shown");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onRewarded, "");
        }
    }
}
