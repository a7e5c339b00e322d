/*
 * Lets the player enter an offer code and checks it through OfferCodeManager, disabling the apply
 * button and showing a spinner around the check. A valid code grants 10 premium currency tagged
 * with the code, marks saved data dirty, opens a reward popup and closes this one. Invalid or
 * already used codes show a status message, and the entry is cleared in every case.
 */
using UnityEngine;
using DG.Tweening;

public class PopupOfferCodeScript : TTPopupBase
{
	public Transform PopupContainer;
	public UILabel BodyLabel;
	public UILabel CodeLabel;
	public UILabel StatusLabel;
	public UISprite ButtonSprite;
	public BoxCollider ButtonCollider;
	public Spinner WaitSpinner;

	#region Unity Functions
	void Awake()
	{
		PopupInit();

		WaitSpinner.gameObject.SetActive(false);
		StatusLabel.text = string.Empty;
	}
	#endregion

	#region Public Functions
	public void OnApplyClicked(GameObject btn)
	{
		UIUtils.PunchScale(btn);

		ButtonCollider.enabled = false;
		ButtonSprite.alpha = 0.5f;
		WaitSpinner.gameObject.SetActive(true);

		string code = CodeLabel.text;
		CodeResult result = OfferCodeManager.Instance.CheckCode(code);
		// The check returns directly, so the button is enabled again within this same call.
		OnCodeCheckComplete(result);
	}

	private void OnCodeCheckComplete(CodeResult result)
	{
		WaitSpinner.gameObject.SetActive(false);
		ButtonSprite.alpha = 1;
		ButtonCollider.enabled = true;

		if(result == CodeResult.SUCCESS)
		{
			StatusLabel.text = iLoc.T(LocalizationKey.SUCCESS);
			ResourceManager.Instance.AddPremium(10, ResourceManager.Category.Gift, CodeLabel.text);
			PhotoFinish.Storage.PersistentData.SetDirty(true);
			ScreenManager.Instance.CreateRewardPopup(0,10,"lblPromoCodeRedeemSuccess");
			OnCloseClicked(null);
		}
		else if(result == CodeResult.FAIL_DOESNTEXIST)
		{
			StatusLabel.text = iLoc.T("INVALID_CODE");
		}
		else if(result == CodeResult.FAIL_ALREADYUSED)
		{
			StatusLabel.text = iLoc.T("CODE_REDEEMED");
		}
		
		// Cleared last, after the success branch has used the code text as the grant's tag; any
		// result other than the three handled leaves the status text unchanged.
		CodeLabel.text = string.Empty;
	}

	public void OnCloseClicked(GameObject btn)
	{
		AudioManager.instance.PlayButtonSound();

		if(btn != null)
		{
			btn.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
		}

		// Waits 0.1 seconds so the punch can start, then shrinks the container before ClosePopup.
		Invoke("HideContainer", 0.1f);
	}

	public void HideContainer()
	{
		PopupContainer.DOScale(0.0f, 0.25f).OnComplete(this.ClosePopup);
	}
	#endregion
}
