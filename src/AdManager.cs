/*
 * Wraps the ad plugin as a persistent singleton that shows interstitial and rewarded video ads.
 * Start keeps the first instance across scene loads and subscribes to rewarded video events.
 * LoadAds must run before any ad can show. Video readiness and the reward callback are driven only
 * by plugin events that reach onRewardedVideoEvent.
 */
using UnityEngine;
using System;
using admob;

public class AdManager : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Singleton instance.
	/// </summary>
	public static AdManager Instance;

	/// <summary>
	/// Callback after release of video ad reward
	/// </summary>
	public Action OnVideoAdReward;

	/// <summary>
	/// The interstitial ad unit ID.
	/// </summary>
	private string interstitialAdID;

	/// <summary>
	/// The video ad unit ID.
	/// </summary>
	private string videoAdID;

	/// <summary>
	/// Admob instance.
	/// </summary>
	private Admob ad;

	#endregion

	#region Properties

	/// <summary>
	/// States is video ad loaded and ready to display.
	/// </summary>
	/// <value><c>true</c> if is video ad ready; otherwise, <c>false</c>.</value>
	public bool IsVideoAdReady{ get; private set; }

	#endregion

	#region  Methods

	/// <summary>
	/// Unity Start method.
	/// </summary>
	void Start()
	{
		// A second copy, such as one in a reloaded scene, destroys itself, so the first instance
		// and its event subscription stay the only ones.
		if (Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;

		DontDestroyOnLoad(this.gameObject);

		interstitialAdID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		videoAdID = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

		ad = Admob.Instance();
		ad.rewardedVideoEventHandler += onRewardedVideoEvent;
	}

	/// <summary>
	/// Loads the ads.
	/// </summary>
	public void LoadAds()
	{
		// Cleared before the request, so IsVideoAdReady turns true only after the newly requested
		// video reports onAdLoaded.
		IsVideoAdReady = false;
		ad.initAdmob(interstitialAdID, interstitialAdID);
		ad.loadInterstitial();
		ad.loadRewardedVideo(videoAdID);
	}

	/// <summary>
	/// Shows the interstitial ad.
	/// </summary>
	/// <param name="probability">Probability.</param>
	public void ShowInterstitialAd(float probability = 1f)
	{
		// Random.Range on floats includes both ends, so probability 1 always shows the ad, while
		// 0.25 shows it on roughly one call in four.
		if (UnityEngine.Random.Range(0f, 1f) <= probability)
			ad.showInterstitial();
	}

	/// <summary>
	/// Shows the video ad.
	/// </summary>
	public void ShowVideoAd()
	{
		ad.showRewardedVideo();
	}

	/// <summary>
	/// Callback when video event occurs.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="msg">Message.</param>
	private void onRewardedVideoEvent(string eventName, string msg)
	{
		if (eventName == AdmobEvent.onAdLoaded)
			IsVideoAdReady = true;
		else if (eventName == AdmobEvent.onRewarded)
		{
			// A rewarded video counts as used, so readiness stays false until another load
			// succeeds. Other event names change nothing.
			IsVideoAdReady = false;
			if (OnVideoAdReward != null)
				OnVideoAdReward();
		}
	}

	#endregion
}
