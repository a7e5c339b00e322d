/*
 * Hosts the mystery box presentation: it passes in the box's collectible rewards and opens the box
 * automatically after half a second unless the player taps first. ConsumeMysteryBox spends the
 * box, deducts the maximum crowns for a crown box, marks saved data dirty and refreshes the HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PopupMysteryBoxScript : TTPopupBase
{
	////////////////
	//Private Vars//
	////////////////
	private MysteryBox _theBox;
	private List<CollectibleReward> _collectiblesToAward;

	////////////////////
	//Serialized Vars //
	////////////////////
	public MysteryBoxPresentation MysteryBoxAnimation;

	#region Unity Functions
	void Awake()
	{
		PopupInit();
		// Gives the presentation a reference back to this popup.
		MysteryBoxAnimation.ParentPopup = this;
	}
	#endregion
	
	#region Public functions
	public void Initialize(MysteryBox box)
	{
		Invoke("AnimateInMysteryBox", 0.5f);

		_theBox = box;
		_collectiblesToAward = box.CollectibleRewards;

		MysteryBoxAnimation.SetRewards(_collectiblesToAward);

		Logger.Info("COLLECTABLE REWARD LENGTH = " + _collectiblesToAward.Count, "cyan");
	}
	
	private void AnimateInMysteryBox()
	{
		MysteryBoxAnimation.OnBoxClicked();
	}

	public void OnScreenPress()
	{
		// Cancelling the pending automatic open keeps the timer from clicking the box a second
		// time.
		CancelInvoke("AnimateInMysteryBox");
		MysteryBoxAnimation.OnBoxClicked();
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
	}

	public void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		// Closes after 0.1 seconds; OnPopupHidden refreshes the HUD before ClosePopup.
		Invoke("OnPopupHidden", 0.1f);
	}

	public void ConsumeMysteryBox()
	{
		ResourceManager.Instance.ConsumeMysteryBox(_theBox);
		
		if(_theBox.IsCrownBox)
		{
			ResourceManager.Instance.DeductCrowns(MysteryBoxManager.MAX_CROWNS);
		}
		PhotoFinish.Storage.PersistentData.SetDirty(true);
		
		if(HUDScript.Instance != null)
		{
			HUDScript.Instance.DoHUDUpdate();
		}
	}

	void OnPopupHidden()
	{
		HUDScript.Instance.DoHUDUpdate();
		ClosePopup();
	}
	
	MysteryBox GetHackBox()
	{
		return new MysteryBox();
	}
	#endregion
}
