/*
 * Runs the prize-wheel screen. Awake hides the background, instantiates the wheel prefab, disables
 * the 3D cameras and shows the free-spin count; OnDestroy restores music and the camera and
 * destroys the wheel. A tap spins for free while a free spin remains. Otherwise it asks
 * ResourceManager to confirm buying the spin store item, and spins only when the purchase event
 * reports that same product. When the wheel stops, a prize panel shows a seven-day streak row and
 * multiplies the reward by a factor based on the week of the streak. Collecting grants the reward,
 * animates the doobers, and after one second calls Initialize, which rotates to the premium wheel
 * when no free spins remain.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class WheelSpinPopupScript : MonoBehaviour
{
	public UILabel			NumFreeSpinsLabel;
	public UILabel			TimeRemainLabel;
	public UILabel			FinalRewardLabel;
	public UISprite			FinalRewardIcon;
	public UILabel			OriginalRewardAmount;
	public UILabel			OriginalLoyaltyAmount;

	public Transform		PrizeContainer;
	public Transform		TapToSpinContainer;
	public Transform		GoldTapToSpinContainer;
	public GameObject		CloseButton;
	public GameObject 		Doober;

	//Progressive components
	[Header("Progressive components")]
	public DailyBonusDayComponent DayOneComponent;
	public UILabel NextBonusLabel;
	/// <summary>
	/// Holds the components for days 1 to 7, built once from DayOneComponent the first time a
	/// result is shown.
	/// </summary>
	private DailyBonusDayComponent[] _dailyBonusComponents;

	private PrizeWheelManager 	_prizeWheelManager;
	private GameObject 			_wheelPrefab;
	private bool 				_inputLocked;
	private bool 				_hasDoneFreeSpin;
	private TTStoreItem 		_spinItem;
	private CollectibleReward	_reward;
	private float				_actualReward;
	private List<DooberLarge>	_dooberList;
	/// <summary>
	/// Seconds since the countdown label was last refreshed.
	/// </summary>
	private float _elapsed;
	
	/// <summary>
	/// Blocks repeated collect taps until Initialize clears it.
	/// </summary>
	private bool				_rewardCollectedInputLock;

	// Use this for initialization
	void Awake ()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false, BackgroundManager.Backgrounds.NORMAL);
		AudioManager.instance.StopBackgroundMusic();
		HUDScript.Instance.ShowHUD();
		HUDScript.Instance.DisableBackButton();

		_wheelPrefab = Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PrizeWheelPrefab"));

		if (_wheelPrefab != null)
		{
			_prizeWheelManager = _wheelPrefab.GetComponent<PrizeWheelManager>();
			_spinItem = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.spin);
			BarnHelpers.Instance.Disable3dCameras();

		}else{
			Logger.Error("Error instantiating prize wheel");
		}

		PrizeContainer.gameObject.SetActive(false);
		TapToSpinContainer.gameObject.SetActive(true);
		GoldTapToSpinContainer.gameObject.SetActive(false);
		NumFreeSpinsLabel.text = UserDataManager.Instance.userData.freeSpins.ToString();
		// With no free spins left, the first tap goes straight to the purchase path.
		if (UserDataManager.Instance.userData.freeSpins < 1)
		{
			_hasDoneFreeSpin = true;
		}
		Initialize();
	}

	private void Initialize()
	{
		PrizeContainer.gameObject.SetActive(false);
		_rewardCollectedInputLock = false;
		// With zero free spins, taps and the close button stay disabled while the wheel rotates to
		// premium over 3 s; the callback then re-enables both.
		if (UserDataManager.Instance.userData.freeSpins == 0)
		{
			_inputLocked = true;
			CloseButton.SetActive(false);
			TapToSpinContainer.gameObject.SetActive(false);
			_prizeWheelManager.SetIsSpinPremium(true);
			_prizeWheelManager.RotateToPremium(()=>{
				_hasDoneFreeSpin = true;
				GoldTapToSpinContainer.gameObject.SetActive(true);
				_inputLocked = false;
				CloseButton.SetActive(true);
			}, 3f);
		}
	}
	
	void OnDestroy() {

		if (AudioManager.instance != null) 
		{
			AudioManager.instance.PlayBackgroundMusic();
		}

		if (BarnHelpers.Instance != null) 
		{
			BarnHelpers.Instance.EnableLastCamera();
		}

		if (_wheelPrefab != null)
		{
			Destroy(_wheelPrefab);
		}
	}

	void Update()
	{
		this._elapsed += Time.deltaTime;
		// Resetting to zero rather than subtracting lets the refresh drift slightly, which only
		// shifts when the label updates.
		if (this._elapsed > 1.0f)
		{
			this._elapsed = 0.0f;
			TimeTilFreeSpinLabelUpdate();
		}
	}

	private void TimeTilFreeSpinLabelUpdate()
	{
		// The next free spin comes 23 hours after lastBonusDate. A negative span means the wait is
		// over, so the label is left blank.
		TimeSpan span = UserDataManager.Instance.userData.lastBonusDate.AddHours(23) - TTDateTime.Now;
		if (span.TotalSeconds < 0)
		{
			TimeRemainLabel.text = string.Empty;
		}
		else
		{
			TimeRemainLabel.text = UIUtils.GetLongerTimeStringFromSecs(span.TotalSeconds);
		}
	}

	public void OnScreenClicked()
	{
		if (!_inputLocked)
		{
			// The free spin is spent and marked for saving before the wheel turns, so leaving
			// mid-spin does not give it back.
			if(!_hasDoneFreeSpin)
			{
				UIUtils.PunchScale(NumFreeSpinsLabel.gameObject, new Vector3(0f,0f,0f), 0.3f);
				NumFreeSpinsLabel.text = "0";
				UserDataManager.Instance.userData.freeSpins = 0;
				PhotoFinish.Storage.PersistentData.SetDirty(true);
				StartWheelSpin();
			}
			else 
			{
				_inputLocked = true;
				// The handler is subscribed before confirming. Both the decline path and
				// OnPurchaseFinished unsubscribe it, so it runs at most once per tap.
				ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
				ResourceManager.Instance.ConfirmPurchase(_spinItem, OnDeclinePurchase);
			}
		}
	}

	private void OnDeclinePurchase()
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;
		_inputLocked = false;
	}

	private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;

		// Only a successful purchase of the same productId starts a spin; any other outcome just
		// unlocks input.
		if (wasSuccess && item.productId == _spinItem.productId)
		{
			StartWheelSpin();
		}else{

			if (wasSuccess)
			{
				Logger.Warning("WheelSpinPopupScript was handed a non-premium spin item: " + (item == null ? "null" : item.productId) + " vs " + _spinItem.productId);
			}else{
				Logger.Error("Premium spin purchase failed");
			}
			_inputLocked = false;
		}
	}

	public void OnCollectRewardsClicked(GameObject btn)
	{
		if (!_rewardCollectedInputLock)
		{
			_rewardCollectedInputLock = true;
			CurrencyRewardIcon.RewardType rewardType = CurrencyRewardIcon.RewardType.HORSEBUCKS;
			// The granted amount is rounded up, matching FinalRewardLabel: for example, 1,234.5
			// grants 1,235.
			if (_reward.Item.ItemType == CollectibleType.HorseBucks)
			{
				ResourceManager.Instance.AddCash(Mathf.CeilToInt(_actualReward), ResourceManager.Category.DailyBonus, _reward.Item.ItemType + "-" + _reward.Amount);
				rewardType = CurrencyRewardIcon.RewardType.HORSEBUCKS;
			}
			else if (_reward.Item.ItemType == CollectibleType.Premium)
			{
				ResourceManager.Instance.AddPremium(Mathf.CeilToInt(_actualReward), ResourceManager.Category.DailyBonus, _reward.Item.ItemType + "-" + _reward.Amount);
				rewardType = CurrencyRewardIcon.RewardType.HORSESHOES;
			}
			else
			{
				Logger.Warning("HAVEN'T IMPLEMENTED SEASONAL CURRENCY YET!");
			}
			PhotoFinish.Storage.PersistentData.SetDirty(true);

			if (AudioManager.instance != null) 
			{
				AudioManager.instance.PlayButtonSound();
				AudioManager.instance.PlayCountupSound();
			}
			
			foreach (DooberLarge dooberScript in _dooberList)
			{
				dooberScript.Animate(rewardType);
			}
			// WaitForDoobers is started by name once the button punch finishes, giving the doobers
			// one more second before the screen resets.
			UIUtils.PunchScale(btn, new Vector3(0.15f,0.15f,0.15f), 0.3f, () => { StartCoroutine("WaitForDoobers"); });
		}
	}
	
	private IEnumerator WaitForDoobers()
	{
		yield return new WaitForSeconds(1f);
		Initialize();
	}

	public void OnCloseClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, "TWEEN_NONE", true);
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
	}

	private void StartWheelSpin()
	{
		GoldTapToSpinContainer.gameObject.SetActive(false);
		TapToSpinContainer.gameObject.SetActive(false);
		PrizeContainer.gameObject.SetActive(false);
		CloseButton.SetActive(false);
		_inputLocked = true;

		_prizeWheelManager.SpinTheWheel(OnWheelSpinDone);
	}

	private void OnWheelSpinDone(CollectibleReward reward)
	{
		_reward = reward;
		_dooberList = new List<DooberLarge>();
		// Input stays locked while the prize panel is shown; among these paths only Initialize's
		// premium-rotation callback clears it.
		_inputLocked = true;
		ShowWheelSpinCompleteContainer();
	}

	void ShowWheelSpinCompleteContainer()
	{
		PrizeContainer.gameObject.SetActive(true);
		UIUtils.PunchScale(PrizeContainer.gameObject, new Vector3(0f,0f,0f), 0.3f);
		int daysPlayed = UserDataManager.Instance.userData.consecutiveDaysPlayed;
		// Days 1 to 7 give week 0 and days 8 to 14 give week 1. A daysPlayed of 0 also gives 0,
		// because integer division truncates -1/7 to 0.
		int weekIndex = (daysPlayed - 1) / 7;
		
		//Progressive horizontaling.
		if (_dailyBonusComponents == null)
		{
			_dailyBonusComponents = new DailyBonusDayComponent[7];
			_dailyBonusComponents[0] = DayOneComponent;
			for (int index = 1; index <= 6; index++)
			{
				GameObject dayObject = Instantiate(DayOneComponent.gameObject) as GameObject;
				dayObject.transform.SetParent(DayOneComponent.transform.parent);
				TTUtils.ResetToZero(dayObject.transform);
				dayObject.SetActive(false);
				_dailyBonusComponents[index] = dayObject.GetComponent<DailyBonusDayComponent>();
			}
		}

		if (_dailyBonusComponents != null)
		{
			// Each day is placed at x = -380 and then slides to -380 + 90 × (k - 1): day 1 stays
			// at -380 and day 7 ends at 160. Day k starts after k/25 s and is shown only when its
			// tween starts.
			float			x = -380;
			const float daySpacing = 90;
			for (int k = 1; k <= 7; k++)
			{
				DailyBonusDayComponent dayC = _dailyBonusComponents[k-1];
				TTUtils.ResetToZero(dayC.transform);
				TTUtils.SetLocalPosX(dayC.transform, x);
				dayC.gameObject.SetActive(true);
				// The component is activated for Initialize and then hidden again, so it reappears
				// only when its slide begins.
				dayC.Initialize(k, weekIndex);
				dayC.gameObject.SetActive(false);

				dayC.transform.DOLocalMoveX(x + (daySpacing * (k - 1)), 0.1f).SetDelay(k / 25.0f).OnStart(() => { dayC.gameObject.SetActive(true); });
			}
		}
		
		//End of Progressive.
		float multiplier = TTUtils.MapRange(weekIndex + 2, 1, 61f, 1f, 3f, true);
		multiplier = TTUtils.Round(multiplier, 2);
		float multiplierLastDay = TTUtils.MapRange(weekIndex + 1, 1, 61f, 1f, 3f, true);
		multiplierLastDay = TTUtils.Round(multiplierLastDay, 2);
		NextBonusLabel.text = multiplier.ToString("N2") + "x";
		OriginalRewardAmount.text = _reward.Amount.ToString("#,0");
		// On a seventh day the next week's factor already applies. For example, day 7 (week 0)
		// uses weekIndex + 2 = 2, the same as days 8 to 14 (week 1, + 1 = 2).
		if (daysPlayed > 1 && daysPlayed % 7 == 0)
		{
			NextBonusLabel.transform.DOLocalRotate(new Vector3(0f, 0f, 5f), 0.3f).SetLoops(-1, LoopType.Yoyo);
			OriginalLoyaltyAmount.text = multiplier.ToString("N2") + "x";
			_actualReward = _reward.Amount * multiplier;
		}
		else
		{
			OriginalLoyaltyAmount.text = multiplierLastDay.ToString("N2") + "x";
			_actualReward = _reward.Amount * multiplierLastDay;
		}
		FinalRewardLabel.text = Mathf.CeilToInt(_actualReward).ToString("#,0");
		if (_reward.Item.ItemType == CollectibleType.HorseBucks)
		{
			FinalRewardIcon.spriteName = "Cash02";
			// The doober count is chosen from the truncated amount, while the label and the grant
			// both round up.
			CreateDoobers(CurrencyRewardIcon.RewardType.HORSEBUCKS, (int)_actualReward);
		}
		else if (_reward.Item.ItemType == CollectibleType.Premium)
		{
			FinalRewardIcon.spriteName = "Gold02";
			CreateDoobers(CurrencyRewardIcon.RewardType.HORSESHOES, (int)_actualReward);
		}
		else
		{
			// Other reward types create no doobers, so _dooberList stays empty and collecting
			// animates nothing.
			FinalRewardIcon.spriteName = _reward.Item.SpriteName;
		}

		// The bonus is reported as floor(actual - base): a base of 1000 with a 1.05 multiplier
		// reports 1000 and 50.
		TTAnalyticsManager.Instance.TrackSpinEvent(
			_hasDoneFreeSpin, 
			_reward.Item.ItemType.ToString().ToLower(), 
			Mathf.FloorToInt(_reward.Amount), 
			Mathf.FloorToInt(_actualReward - _reward.Amount)
		);
	}

	private void CreateDoobers(CurrencyRewardIcon.RewardType type, int amount)
	{
		// Cash above 500,000 gives 16 doobers, above 100,000 gives 8, and anything else 4, so
		// 250,000 gives 8. Premium uses the thresholds 10 and 5. BUNDLE always gives 10, and any
		// other type gives 1.
		int dooberCount = 1;
		if (type == CurrencyRewardIcon.RewardType.HORSEBUCKS)
		{
			if(amount > 500000)
			{
				dooberCount = 16;
			}
			else if (amount > 100000)
			{
				dooberCount = 8;
			}
			else 
			{
				dooberCount = 4;
			}
		}
		else if (type == CurrencyRewardIcon.RewardType.HORSESHOES)
		{
			if (amount > 10)
			{
				dooberCount = 16;
			}
			else if (amount > 5)
			{
				dooberCount = 8;
			}
			else 
			{
				dooberCount = 4;
			}
		}
		else if (type == CurrencyRewardIcon.RewardType.BUNDLE)
		{
			dooberCount = 10;
		}
		
		for (int i = 0; i < dooberCount; ++i)
		{
			// Each clone starts at the Doober template's world position and is then parented here
			// with its scale reset to one, since reparenting can change the scale.
			GameObject dooberLarge = (GameObject)Instantiate(this.Doober, this.Doober.transform.position, Quaternion.identity);
			if (transform != null)
			{
				dooberLarge.transform.SetParent(transform);	
			}
			dooberLarge.transform.localScale = Vector3.one;
			_dooberList.Add(dooberLarge.GetComponent<DooberLarge>());
		}
	}
}
