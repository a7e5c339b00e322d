using System;
using UnityEngine;

/// <summary>
/// Shows rewarded videos and interstitials from the ad network.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// onComplete gets whether the video was watched to the end; the caller then grants rewardAmount.
	/// </summary>
	public void ShowVideoAd(Action<bool> onComplete, int rewardAmount, string placement)
	{
		Ads.Advertising.Show(placement, onComplete);
	}

	public void ShowInterstitialAd(Action onComplete, string placement)
	{
		Ads.Advertising.Show(placement, watched => onComplete());
	}
}
