/*
 * Plays the reveal of a list of rewards from one mystery box, one reward at a time, through an
 * Animator. OnBoxClicked moves the state: INIT plays the drop, IDLE starts OPENING, READY_TO_CLAIM
 * becomes CLAIMED and plays a collected clip. EnterIdleState, EnterReadyToClaimState and
 * EvtPlayIdleSound set the state or play the idle loop from outside. ClosePopup advances
 * rewardsShown and Reset fills the labels for that reward. SetRewards must run before Start, since
 * Reset indexes the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBoxPresentation: MonoBehaviour
{
	public enum BOX_STATES
	{
		INIT,
		INTRO,
		IDLE,
		OPENING,
		READY_TO_CLAIM,
		CLAIMED
	};
	
	public UILabel PrizeTitle;
	public UILabel PrizeAmount;
	public UISprite PrizeImage;
	public UISprite CurrencyTypeIcon;
	public UISprite SkinTextureSprite;
	
	/// <summary>
	/// INIT and OPENING are set here; IDLE and READY_TO_CLAIM are only entered through the public
	/// Enter methods.
	/// </summary>
	BOX_STATES _boxState;
	
	public PopupMysteryBoxScript ParentPopup;

	List<CollectibleReward> _collectiblesToAward;
	int rewardsShown;
	
	public AudioSource BoxAudioSrc;
	
	Animator _animator;
	string _OpenAnimation = "OpenBox";
	string _OpenBoxNextItem = "OpenBoxNextItem";
	string _DropAnimation = "BoxDrop";
	string _PrizeIdleAnimation = "PrizeIdle";
	string _PrizeCollectedAnimation = "PrizeCollected";
    string _PrizeCollectedStep = "PrizeCollectedStep";

	public void SetRewards(List<CollectibleReward> rewards)
	{
		_collectiblesToAward = rewards;
	}
	
	// Use this for initialization
	void Start()
	{
		rewardsShown = 0;
		Reset();
	}
	
	public void Reset()
	{
		// The first reward starts the drop clip frozen at speed 0, so nothing moves until the
		// first tap sets speed to 1.
		if(rewardsShown == 0)
		{
			_boxState = BOX_STATES.INIT;
			_animator = gameObject.GetComponent<Animator>();
			_animator.Play(_DropAnimation);
			_animator.speed = 0;
		}
		else
		{
			// Later rewards skip the drop and play the next-item opening clip straight away.
			_boxState = BOX_STATES.OPENING;
			_animator = gameObject.GetComponent<Animator>();
			_animator.Play(_OpenBoxNextItem);
			_animator.speed = 1;
			AudioManager.instance.PlayMysteryBoxOpen();
            BoxAudioSrc.Stop();
		}
		
        PrizeAmount.gameObject.SetActive(true);
        PrizeImage.gameObject.SetActive(true);
		SkinTextureSprite.gameObject.SetActive (false);
		
        // rewardsShown indexes the list and must be below its count; ClosePopup only calls Reset
        // in that case.
        Collectible item = _collectiblesToAward[rewardsShown].Item;
		// Horse skins show a named texture instead of an amount and currency image; bucks and
		// horseshoes set their own title and icon.
		if (item.ItemType == CollectibleType.HorseSkin)
		{
			PrizeTitle.text = iLoc.T(item.HorseSkin.id).ToUpper();
			SkinTextureSprite.spriteName = item.HorseSkin.id;
			PrizeAmount.gameObject.SetActive(false);
			PrizeImage.gameObject.SetActive(false);
			SkinTextureSprite.gameObject.SetActive (true);
		}
		else
		{
			if (item.ItemType == CollectibleType.Bucks)
			{
				PrizeTitle.text = iLoc.T("FREE HORSE BUCKS");
				CurrencyTypeIcon.spriteName = "HorseBucksIcon";
			}
			if (item.ItemType == CollectibleType.Premium)
			{
				PrizeTitle.text = iLoc.T("FREE HORSESHOES");
				CurrencyTypeIcon.spriteName = "HorseShoeIcon";
			}
			
		    // N0 groups digits with no decimals, so 12500 shows as 12,500 in an English culture.
		    PrizeAmount.text = _collectiblesToAward[rewardsShown].Amount.ToString("N0");
		    PrizeImage.spriteName = item.SpriteName;	
		}
		
		if(rewardsShown > 0 && _boxState == BOX_STATES.INIT)
		{
			OnBoxClicked();
		}
	}
	
	public void ClosePopup()
	{
		// Advances to the next reward, or closes the popup after the last one. With no parent
		// popup, the last reward stays shown.
		rewardsShown++;
		if (ParentPopup != null && rewardsShown >= _collectiblesToAward.Count)
		{
            ParentPopup.OnCloseClicked();
		}
		else if (rewardsShown < _collectiblesToAward.Count)
		{
			Reset();
		}
	}
	
	public void EvtPlayIdleSound()
	{
		if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) == 1)
		{
            BoxAudioSrc.Play();
		}
	}
	
	public void EnterIdleState()
	{
		_boxState = BOX_STATES.IDLE;
	}
	
	public void EnterReadyToClaimState()
	{
		_boxState = BOX_STATES.READY_TO_CLAIM;
			
		_animator.Play(_PrizeIdleAnimation);
		_animator.speed = 1;
	}
	
	public void OnBoxClicked()
	{
		switch(_boxState)
		{
			case BOX_STATES.INTRO:
				// No box is ready to open yet.
				break;
				
			case BOX_STATES.INIT:
				
				_animator.Play(_DropAnimation);
				_animator.speed = 1;
				AudioManager.instance.PlayMysteryBoxDrop();
			    BoxAudioSrc.Stop();
				break;
				
			case BOX_STATES.IDLE:
				_boxState = BOX_STATES.OPENING;
			
				_animator.Play(_OpenAnimation);
				_animator.speed = 1;
				
				// The box is consumed only on the first opening, not again for each following
				// reward.
				if(ParentPopup != null && rewardsShown == 0)
				{
                    ParentPopup.ConsumeMysteryBox();
				}
				AudioManager.instance.PlayMysteryBoxOpen();
			    BoxAudioSrc.Stop();
				break;
				
			case BOX_STATES.READY_TO_CLAIM:
				
				_boxState = BOX_STATES.CLAIMED;
				
				// The last reward plays the final collected clip and earlier ones the step clip;
				// with 3 rewards, index 2 is the last.
				if(rewardsShown == _collectiblesToAward.Count -1)
				{
					_animator.Play(_PrizeCollectedAnimation);
				}
				else
				{
					_animator.Play(_PrizeCollectedStep);
				}
				_animator.speed = 1;
				break;
		}
	}
}
