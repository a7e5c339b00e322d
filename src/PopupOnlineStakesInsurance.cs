using UnityEngine;
using System;

/// <summary>
/// After a lost stakes race: offers the bet back for watching a video ad, or closes.
/// </summary>
public class PopupOnlineStakesInsurance : TTPopupBase
{
	public UILabel AmountLabel;

	private Action _onAdWatchSuccess;
	private Action _onClose;

	public void InitializeNewPopup(int betAmount, Action onAdWatchSuccess, Action onClose)
	{
		PopupInit(false);
		AmountLabel.text = betAmount.ToString("N0");
		_onAdWatchSuccess = onAdWatchSuccess;
		_onClose = onClose;
	}

	void OnWatchAdClicked()
	{
		AudioManager.instance.PlayButtonSound();
		AdManager.Instance.ShowVideoAd(OnVideoComplete, 1, "PopupOnlineStakesInsurance");
	}

	void OnVideoComplete(bool success)
	{
		if (success)
		{
			ClosePopup();
			_onAdWatchSuccess();
		}
	}

	void OnCloseClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ClosePopup();
		_onClose();
	}
}
