// Stand-in for the ad network: banners and interstitials are only logged, and no rewarded video is ever
// loaded unless a test's own call to LoadRewardedVideo sets one and how it ends.
using System;
using UnityEngine;

public class AdsWrapper
{
	public static AdsWrapper Instance { get; internal set; } = new AdsWrapper();

	bool _videoCompletes;

	public bool IsRewardedVideoLoaded { get; private set; }

	public void LoadRewardedVideo(bool completes)
	{
		IsRewardedVideoLoaded = true;
		_videoCompletes = completes;
	}

	public void ShowBanner() => Debug.Log("Ads: banner shown");
	public void HideBanner() => Debug.Log("Ads: banner hidden");
	public void ShowInterstitial() => Debug.Log("Ads: interstitial shown");

	public void ShowRewardedVideoAd(Action<bool> onFinished)
	{
		Debug.Log("Ads: rewarded video shown");
		onFinished(IsRewardedVideoLoaded && _videoCompletes);
	}
}
