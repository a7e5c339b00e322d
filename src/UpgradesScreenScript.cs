/*
 * Runs the horse upgrade screen. It picks one of seven upgrade categories and shows the next
 * upgrade for the current region: its name, level, costs and delivery time. It also handles buying
 * that upgrade with cash or seasonal currency, with premium currency, or with a premium speed-up
 * of a timed delivery. A selection goes through UpgradeSelect to UpdateUpgradeDetails, which fills
 * the panel, raises OnUpgradeSelected with the matching button id and switches the barn camera.
 * Purchases start at button handlers, pass through confirmation popups that carry this object and
 * a method name of this class, and end in DoUpgrade. Every purchase re-reads its upgrade from
 * _lastCategoryClicked, and _shouldShowCountdown controls the one-second countdown coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UpgradesScreenScript : MonoBehaviour
{
	/// <summary>
	/// Listeners receive the upgrade now shown and its button id ("Upgrade01".."Upgrade07"). When
	/// the category is maxed they receive null and an empty id instead.
	/// </summary>
	public delegate void UpgradeSelectedHandler(Upgrade u, string buttonId);
	public static event UpgradeSelectedHandler OnUpgradeSelected;

	public CurrencyIcon CurrencyIconSprite;
	
	public UILabel title;
	public UILabel level;
	public UILabel HorseNameLabel;
	public UILabel CashCost;
	public UILabel PremiumCost;
	public UILabel SpeedupCost;
	public UILabel SpeedupStatus;
	public UILabel WaitLength;
	public GameObject CashButton;
	public GameObject PremiumButton;
	public GameObject SpeedupButton;
	public GameObject SpeedupDisplayContainer;
	public GameObject Selected;

	public UpgradeButton Upgrade01;
	public UpgradeButton Upgrade02;
	public UpgradeButton Upgrade03;
	public UpgradeButton Upgrade04;
	public UpgradeButton Upgrade05;
	public UpgradeButton Upgrade06;
	public UpgradeButton Upgrade07;
	
	public UIScrollView UpgradeScrollView;

	public GameObject TierWarningContainer;
	public GameObject LockedContainer;
	
	/// <summary>
	/// This is the selected category. Each purchase step looks up the next upgrade from this field
	/// again, so changing it between opening a popup and confirming it changes what is bought.
	/// </summary>
	private string _lastCategoryClicked = Upgrade.CATEGORY_SPEED;
	
	/// <summary>
	/// Holds the remaining time as of the last countdown tick. StartSpeedupPurchase and
	/// CheckForTargetedOffer price the speed-up from this value, not from a fresh clock read.
	/// </summary>
	private TimeSpan _countdownSpan;
	private TTDateTime _upgradeFinishTime;
	/// <summary>
	/// This is true while ShowUpgradeCountdown should keep looping. Setting it false stops the
	/// coroutine at its next tick, and it lets DoUpgradeUIUpdate start a new one.
	/// </summary>
	private bool _shouldShowCountdown;

	private void RaiseUpgradeSelected(Upgrade u, string buttonId)
	{
		// With no subscribers the event is null, so raising it without this check would throw.
		if (OnUpgradeSelected != null)
		{
			OnUpgradeSelected(u, buttonId);
		}
	}

	private void Start ()
	{
		// The initial category is chosen and shown before the completion event is subscribed.
		FlipToBestPurchase();
		TimedUpgradeManager.OnTimedUpgradeFinished += HandleOnTimedUpgradeFinished;
		
		// Background changes
		ScreenManager.Instance.SetBackgroundVisibility(false, BackgroundManager.Backgrounds.NORMAL);
		BarnHelpers.Instance.EnableMainCamera();

		// The tier warning appears when the active horse's tier is below the current region. The
		// horse name label is filled only in the other case.
		if (UserDataManager.Instance != null && UserHorseManager.GetActiveHorse().tier < RegionDataManager.Instance.CUR_REGION)
		{
			TierWarningContainer.SetActive(true);
		}
		else
		{
			TierWarningContainer.SetActive(false);
			HorseNameLabel.text = UserHorseManager.GetActiveHorse().name.ToUpper();
		}
	}
	
	private void OnDestroy()
	{
		// The event is static, so without unsubscribing it would keep calling into this destroyed
		// screen.
		TimedUpgradeManager.OnTimedUpgradeFinished -= HandleOnTimedUpgradeFinished;
		BarnHelpers.Instance.DisableUpgradeCameras();
	}
	
	private void CenterScrollView()
	{
		// Resets both drag amounts to 0, moving the list back to its start.
		UpgradeScrollView.SetDragAmount(0f, 0f, false);
	}
	
	/// <summary>
	/// The loop ticks once a second. Example: 3 min 7 s left gives Seconds = 7, which is padded to
	/// "07", so the label shows "3:07" and the speed-up price is recomputed for that span. The
	/// label uses only the Minutes and Seconds parts of the span.
	/// </summary>
	private IEnumerator ShowUpgradeCountdown()
	{
		while (_shouldShowCountdown)
		{
			_countdownSpan = _upgradeFinishTime - TTDateTime.Now;
			
			// Once the finish time has passed, the loop ends without touching the labels.
			// HandleOnTimedUpgradeFinished writes "0:00" and "DELIVERED!".
			if (_countdownSpan.TotalSeconds <= 0)
			{
				_shouldShowCountdown = false;
				break;
			}
			
			string secStr = _countdownSpan.Seconds.ToString("N0");
			
			int sec = _countdownSpan.Seconds;
			
			if (sec < 10)
			{
				secStr = "0" + secStr;
			}
			
			WaitLength.text = _countdownSpan.Minutes.ToString("N0") + ":" + secStr;
			SpeedupCost.text = TTIAPManager.GetPremiumCostFromTimeSpan(_countdownSpan).ToString();
			
			yield return new WaitForSeconds(1);
		}
	}
	
	public void FlipToBestPurchase()
	{
		// A pending deep link takes priority over the last requirement. An unknown link name
		// selects nothing, and the link is cleared in every case so it applies only once.
		if (Helpers.instance._upgradeDeepLink != string.Empty)
		{
			switch (Helpers.instance._upgradeDeepLink)
			{
			case "Harness":
				UpgradeSelect(Upgrade.CATEGORY_SPEED);
				break;
			case "Bridle":
				UpgradeSelect(Upgrade.CATEGORY_ACCESSORIES);
				break;
			case "Saddle":
				UpgradeSelect(Upgrade.CATEGORY_ACCELERATION);
				break;
			case "Stirrup":
				UpgradeSelect(Upgrade.CATEGORY_BALANCE);
				break;
			case "Whip":
				UpgradeSelect(Upgrade.CATEGORY_STAMINA);
				break;
			case "Shoes":
				UpgradeSelect(Upgrade.CATEGORY_FINISH);
				break;
			case "Bit":
				UpgradeSelect(Upgrade.CATEGORY_BONUS);
				break;
			default:
				break;
			}
			Helpers.instance._upgradeDeepLink = string.Empty;
		}
		else
		{
			// Each category shown is a direct mapping except Speed, which is also the fallback for
			// any other or empty requirement. The requirement is cleared afterwards so the next
			// opening starts fresh.
			switch (Helpers.instance._lastRequirement)
			{
			case "Acceleration":
				UpgradeSelect(Upgrade.CATEGORY_ACCELERATION);
				break;
			case "Stamina":
				UpgradeSelect(Upgrade.CATEGORY_STAMINA);
				break;
			case "Finish":
				UpgradeSelect(Upgrade.CATEGORY_FINISH);
				break;
			case "Speed":
			default:
				// When the speed category's next level is exactly 6, the Accessories category is
				// shown instead of Speed.
				if (GetNextUpgradeLevel(Upgrade.CATEGORY_SPEED) == 6)
				{
					UpgradeSelect(Upgrade.CATEGORY_ACCESSORIES);
				}
				else
				{
					UpgradeSelect(Upgrade.CATEGORY_SPEED);
				}
				break;
			}
			Helpers.instance._lastRequirement = string.Empty;
		}
	}

	// Update HUD values (user cash)
	private void DoUIUpdate()
	{		
		if (HUDScript.Instance != null)
		{
			HUDScript.Instance.DoHUDUpdate();
		}
	}
	
	/// <summary>
	/// Shows one of three states: an upgrade in progress, an upgrade that can be bought, or a maxed
	/// category (data is null). All buttons and containers are hidden first, so each branch enables
	/// only what it needs.
	/// </summary>
	private void DoUpgradeUIUpdate(string upgradeCategory, Upgrade data)
	{
		SpeedupButton.SetActive(false);
		CashButton.SetActive(false);
		PremiumButton.SetActive(false);
		SpeedupDisplayContainer.SetActive(false);
		LockedContainer.SetActive(false);

		string upgradeId = GetButtonUpgradeId(upgradeCategory);

		// In-progress state: only the speed-up button and the remaining-time display are shown.
		if (data != null && UpgradeManager.IsUpgradeInProgress(RegionDataManager.Instance.CUR_REGION, upgradeCategory))
		{
			RaiseUpgradeSelected(data, upgradeId);
			SpeedupDisplayContainer.SetActive(true);
			SpeedupButton.SetActive(true);
			
			_upgradeFinishTime = UpgradeManager.GetCompletionTime(RegionDataManager.Instance.CUR_REGION, upgradeCategory);
			SpeedupStatus.text = iLoc.T("REMAINING");
			
			// The countdown starts only when it is not already running, so repeated refreshes do
			// not stack coroutines. The targeted-offer check therefore happens once per countdown
			// start.
			if (!_shouldShowCountdown)
			{
				_countdownSpan = _upgradeFinishTime - TTDateTime.Now;
				CheckForTargetedOffer();
				_shouldShowCountdown = true;
				StartCoroutine(ShowUpgradeCountdown());
			}

			title.text = iLoc.T(data.name);
			level.text = iLoc.T("Level") + " " + data.level;
		}
		else if (data != null)
		{
			// A seasonal cost takes precedence over the cash cost for both the icon and the price
			// label.
			if (data.cost_seasonal > 0)
			{
				CurrencyIconSprite.SetIconFromCollectibleType(CollectibleType.Seasonal);
			}
			else
			{
				CurrencyIconSprite.SetIconFromCollectibleType(CollectibleType.Cash);
			}
			_shouldShowCountdown = false;
			RaiseUpgradeSelected(data, upgradeId);
			CashButton.SetActive(true);
			
			if (data.cost_seasonal > 0)
			{
				// The "#,###" format turns 1500 into "1,500" and turns 0 into an empty string.
				CashCost.text = data.cost_seasonal.ToString("#,###");
			}
			else
			{
				CashCost.text = data.cost_cash.ToString("#,###");
			}

			if (data.cost_premium > 0)
			{
				PremiumButton.SetActive(true);
				PremiumCost.text = data.cost_premium.ToString("#,###");
			}

			if (data.import_time > 0)
			{
				SpeedupDisplayContainer.SetActive(true);
				WaitLength.text = data.import_time + " " + iLoc.T("MIN");
				SpeedupStatus.text = iLoc.T("DELIVERY TIME");
			}
			
			title.text = iLoc.T(data.name);
			level.text = iLoc.T("Level") + " " + data.level;

			// Above level 5, seasonal-priced upgrades are never locked. Any other upgrade shows
			// the locked container and hides its delivery time until the championship is unlocked
			// in the region.
			if (data.level > 5)
			{
				if (data.cost_seasonal > 0)
				{
					LockedContainer.SetActive(false);
				}
				else
				{
					bool isChampionshipUnlocked = RegionDataManager.Instance.IsChampionshipUnlockedInRegion();
					if (!isChampionshipUnlocked)
					{
						SpeedupDisplayContainer.SetActive(false);
					}
					LockedContainer.SetActive(!isChampionshipUnlocked);
				}
			}
		}
		else 
		{
			// Maxed state: the title comes from the last upgrade of the category, and listeners
			// are told that nothing is selected.
			_shouldShowCountdown = false;
			CashButton.SetActive(false);
			PremiumButton.SetActive(false);
			
			Upgrade lastUpgrade = GetLastUpgrade(upgradeCategory);
			
			title.text = iLoc.T(lastUpgrade.name);
			level.text = iLoc.T("Max Level");
			CashCost.text = string.Empty;
			
			RaiseUpgradeSelected(null, string.Empty);
		}
	}
	
	/// <summary>
	/// With no argument, the current category is kept and simply redrawn. This is how
	/// RefreshSelectedUpgrade and purchase completions redraw the panel.
	/// </summary>
	public void UpgradeSelect(string forcedUpgrade = "")
	{		
		if (forcedUpgrade != string.Empty)
		{
			_lastCategoryClicked = forcedUpgrade;
		}
		
		UpdateUpgradeDetails(_lastCategoryClicked);
		DoUIUpdate();
	}
	
	public void OnUpgradeClick(UpgradeButton button)
	{
		if (AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// An unknown button id yields a null category, which is logged by GetCategoryFromButtonId.
		_lastCategoryClicked = GetCategoryFromButtonId(button.UpgradeId);
		UpgradeSelect();
	}
	
	public void RefreshSelectedUpgrade()
	{
		UpgradeSelect();
	}
	
	/// <summary>
	/// Draws the panel for the category's next upgrade, then switches to that category's barn
	/// camera. A null or unknown category changes no camera.
	/// </summary>
	private void UpdateUpgradeDetails(string category)
	{
		DoUpgradeUIUpdate(category, GetNextUpgrade(category));
		
		switch (category)
		{
		case Upgrade.CATEGORY_SPEED:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Harness);
			break;
		case Upgrade.CATEGORY_ACCESSORIES:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Bridle);
			break;
		case Upgrade.CATEGORY_ACCELERATION:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Saddle);
			break;
		case Upgrade.CATEGORY_BALANCE:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Stirrup);
			break;
		case Upgrade.CATEGORY_STAMINA:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Whip);
			break;
		case Upgrade.CATEGORY_FINISH:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Shoes);
			break;
		case Upgrade.CATEGORY_BONUS:
			BarnHelpers.Instance.EnableUpgradeCamera(BarnHelpers.UpgradeCam.Bit);
			break;
		}
	}
	
	// Purchase cash upgrade
	public void OnCashButtonClicked()
	{
		AudioManager.instance.PlayButtonSound();
		
		Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
		// A seasonal-priced upgrade is stopped here when the seasonal balance is too low. Cash
		// balances are checked later in AttemptUpgrade or AttemptImmediateDelivery.
		if (curUpgrade.cost_seasonal > 0 && curUpgrade.cost_seasonal > UserDataManager.Instance.userData.seasonal)
		{
			ShowNotEnoughTokensPopup();
			return;
		}
		if (curUpgrade != null)
		{
			if (curUpgrade.import_time > 0)
			{				
				bool isAnyUpgradeInProgress = TimedUpgradeManager.Instance.AreAnyUpgradesInProgress();
				bool oneUpgradeAtATime = TTRuntime.Instance.Variables.oneUpgradeAtATime;
				
				// While any timed upgrade runs, a new timed upgrade is refused when the runtime
				// variable allows one at a time. Otherwise it is refused only for levels above 5.
				if (isAnyUpgradeInProgress && oneUpgradeAtATime)
				{
					PopupButton okPopupButton = new PopupButton("OKAY", gameObject);
					
					ScreenManager.Instance.CreatePopup(
						iLoc.T("HORSE IS BUSY"),
						iLoc.T("horseUpgradeInProgress"),
						true, okPopupButton);
				}
				else if (isAnyUpgradeInProgress && curUpgrade.level > 5)
				{
					PopupButton okPopupButton = new PopupButton("OKAY", gameObject);
					
					ScreenManager.Instance.CreatePopup(
						iLoc.T("HORSE IS BUSY"),
						iLoc.T("horseChampionshipUpgradeInProgress"),
						true, okPopupButton);
				}
				else
				{
					// The full delivery time is priced. Example: an import_time of 30 becomes a
					// 30-minute span. The two popup buttons then lead to AttemptImmediateDelivery
					// or AttemptUpgradeNoForce.
					int premiumCost = TTIAPManager.GetPremiumCostFromTimeSpan(new TimeSpan(0, curUpgrade.import_time, 0));
					
					PopupButton deliverNowButton = new PopupButton("DELIVERNOW", gameObject, "AttemptImmediateDelivery");
					PopupButton okPopupButton = new PopupButton("PURCHASEANDWAIT", gameObject, "AttemptUpgradeNoForce");
					
					ScreenManager.Instance.CreatePopup
					(
						iLoc.T("UPGRADE TIME"),
						iLoc.T(
							"upgradeTimedPrompt",
							new iLocHash(new string[]
								{
									"minutes", curUpgrade.import_time.ToString(),
									"cost", premiumCost.ToString()
								})
							),
					true, deliverNowButton, okPopupButton);
				}
			}
			else
			{
				PopupButton yesPopupButton = new PopupButton("YES", gameObject, "AttemptUpgradeNoForce");
				ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupUpgradePurchaseConfirm"), yesPopupButton);
			}
		}
	}
	
	public void AttemptUpgradeNoForce()
	{
		AttemptUpgrade();
	}
	
	/// <summary>
	/// Buys a timed upgrade and finishes it at once. This requires cash of at least cost_cash plus
	/// premium for the whole delivery time. The upgrade's own currency is deducted in the callback,
	/// only after DoUpgrade succeeds.
	/// </summary>
	public void AttemptImmediateDelivery()
	{
		Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
		
		if (curUpgrade != null)
		{
			if (curUpgrade.cost_cash <= UserDataManager.Instance.userData.cash)
			{
				int premiumCost = TTIAPManager.GetPremiumCostFromTimeSpan(new TimeSpan(0, curUpgrade.import_time, 0));
				LocalizedString successStr = new LocalizedString(iLoc.T("upgradeCompletedImmediately",
					new iLocHash(new string[] { "upgrade", iLoc.T(curUpgrade.name) })));
				LocalizationKey failKey = "upgradeNeedHorseshoesToSpeedUp";
				int upgradeCashCost = curUpgrade.cost_cash;
				// The id is captured once so the callback tags the deduction with the level that
				// was bought.
				string upgradeId = curUpgrade.name + curUpgrade.level;
				
				TrySpeedUpPurchase(premiumCost, successStr, failKey,
					() =>
					{
						if (curUpgrade.cost_seasonal > 0)
						{
							ResourceManager.Instance.DeductSeasonal(curUpgrade.cost_seasonal, ResourceManager.Category.Upgrade, upgradeId);
						}
						else
						{
							ResourceManager.Instance.DeductCash(upgradeCashCost, ResourceManager.Category.Upgrade, upgradeId);
						}
					});
			}
			else
			{
				ResourceManager.Instance.CreateInsufficientCashPopup("upgradeNotEnoughCash", "upgradeNeedCashToPurchase");
			}
		}
	}
	
	/// <summary>
	/// Applies the current category's upgrade immediately through DoUpgrade with forceFinish true,
	/// then charges premium. The optional callback runs only when DoUpgrade reports success.
	/// </summary>
	private void TrySpeedUpPurchase(int premiumCost, LocalizedString successStr, LocalizationKey failKey, Action onSpeedupAttemptSuccess = null)
	{
		if (UserDataManager.Instance.userData.premium >= premiumCost)
		{
			Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
			if (DoUpgrade(curUpgrade, true))
			{
				if (onSpeedupAttemptSuccess != null) {
					onSpeedupAttemptSuccess();
				}
				PopupButton okPopupButton = new PopupButton("OKAY!", gameObject);
				ScreenManager.Instance.CreateMiniPopup(successStr, okPopupButton);
				
				ResourceManager.Instance.DeductPremium(premiumCost, ResourceManager.Category.SpeedUp, curUpgrade.name + curUpgrade.level);
				
				// Any timed record for this category is closed so it is no longer shown as in
				// progress.
				if (UpgradeManager.IsUpgradeInProgress(RegionDataManager.Instance.CUR_REGION, curUpgrade.category))
				{
					UpgradeManager.MarkUpgradeFinished(RegionDataManager.Instance.CUR_REGION, curUpgrade.category);
				}
				
				_shouldShowCountdown = false;
				
				// The delayed refresh redraws after MarkUpgradeFinished and after
				// _shouldShowCountdown is cleared, because DoUpgrade's own refresh ran before
				// both.
				Invoke("RefreshSelectedUpgrade", 0.25f);
			}
			else
			{
				PopupButton okPopupButton = new PopupButton("OKAY", gameObject);
				ScreenManager.Instance.CreateMiniPopup(iLoc.T(failKey), okPopupButton);
			}
		}
		else
		{
			ResourceManager.Instance.CreateInsufficientHorseshoesPopup("upgradeNeedHorseshoes", failKey);
		}
	}
	
	/// <summary>
	/// Same flow as TrySpeedUpPurchase, but it charges the listed premium price under the Upgrade
	/// category and does not touch timed records.
	/// </summary>
	private void TryPremiumPurchase(int premiumCost, LocalizedString successStr, LocalizationKey failKey)
	{
		if (UserDataManager.Instance.userData.premium >= premiumCost)
		{
			Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
			if (DoUpgrade(curUpgrade, true))
			{
				PopupButton okPopupButton = new PopupButton("OKAY!", gameObject);
				ScreenManager.Instance.CreateMiniPopup(successStr, okPopupButton);
				
				ResourceManager.Instance.DeductPremium(premiumCost, ResourceManager.Category.Upgrade, curUpgrade.name + curUpgrade.level);

				Invoke("RefreshSelectedUpgrade", 0.25f);
			}
			else
			{
				PopupButton okPopupButton = new PopupButton("OKAY", gameObject);
				ScreenManager.Instance.CreateMiniPopup(iLoc.T(failKey), okPopupButton);
			}
		}
		else
		{
			ResourceManager.Instance.CreateInsufficientHorseshoesPopup("upgradeNeedHorseshoes", failKey);
		}
	}
	
	public void OnPremiumButtonClicked()
	{
		PopupButton yesPopupButton = new PopupButton("YES", gameObject, "StartPremiumPurchase");
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupUpgradePurchaseConfirm"), yesPopupButton);
	}
	
	/// <summary>
	/// Called by name from the confirm popup. The price is the upgrade's cost_premium.
	/// </summary>
	private void StartPremiumPurchase()
	{
		Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
		if (curUpgrade != null)
		{
			int premiumCost = curUpgrade.cost_premium;
			LocalizedString successStr = new LocalizedString(iLoc.T("upgradeCompleted",
				new iLocHash(new string[] { "upgrade", iLoc.T(curUpgrade.name) })));
			LocalizationKey failKey = "upgradeNeedHorseshoesToPurchase";
			
			TryPremiumPurchase(premiumCost, successStr, failKey);
		}
	}
	
	public void OnSpeedupButtonClicked()
	{
		PopupButton yesPopupButton = new PopupButton("YES", gameObject, "StartSpeedupPurchase");
		ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupSpeedupPurchaseConfirm"), yesPopupButton);
	}
	
	public void StartSpeedupPurchase()
	{
		Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
		if (curUpgrade != null)
		{
			// The price comes from the last countdown tick, so it can lag the real remaining time
			// by up to a second.
			int premiumCost = TTIAPManager.GetPremiumCostFromTimeSpan(_countdownSpan);
			LocalizedString successStr = new LocalizedString(iLoc.T("upgradeCompletedImmediately",
				new iLocHash(new string[] { "upgrade", iLoc.T(curUpgrade.name) })));
			LocalizationKey failKey = "upgradeNeedHorseshoesToSpeedUp";
			
			TrySpeedUpPurchase(premiumCost, successStr, failKey);
		}
	}

	/// <summary>
	/// Pays with seasonal currency when the upgrade has a seasonal cost, otherwise with cash.
	/// DoUpgrade returns false for timed upgrades and deducts inside itself, so the deductions here
	/// only run for upgrades applied immediately and nothing is charged twice.
	/// </summary>
	public void AttemptUpgrade(bool forceFinish = false)
	{		
		bool enoughCash = true;
		Upgrade curUpgrade = GetNextUpgrade(_lastCategoryClicked);
		
		if (curUpgrade != null)
		{
			if (curUpgrade.cost_seasonal > 0)
			{
				if (UserDataManager.Instance.userData.seasonal >= curUpgrade.cost_seasonal)
				{
					if (DoUpgrade(curUpgrade, forceFinish))
					{
						ResourceManager.Instance.DeductSeasonal(curUpgrade.cost_seasonal, ResourceManager.Category.Upgrade, curUpgrade.name + curUpgrade.level);
					}
				}
				else
				{
					enoughCash = false;
				}
			}
			else if (UserDataManager.Instance.userData.cash >= curUpgrade.cost_cash)
			{
				if (DoUpgrade(curUpgrade, forceFinish))
				{
					ResourceManager.Instance.DeductCash(curUpgrade.cost_cash, ResourceManager.Category.Upgrade, curUpgrade.name + curUpgrade.level);
				}
			}
			else
			{
				enoughCash = false;
			}
		}
		
		// The HUD is refreshed whether or not the purchase happened.
		DoUIUpdate();
		
		if (!enoughCash && curUpgrade != null)
		{
			if (curUpgrade.cost_seasonal > 0)
			{
				ShowNotEnoughTokensPopup();
			}
			else
			{
				ResourceManager.Instance.CreateInsufficientCashPopup("upgradeNotEnoughCash", "upgradeNeedCashToPurchase");
			}
		}
	}
	
	private void ShowNotEnoughTokensPopup()
	{
		PopupButton okPopupButton = new PopupButton("OKAY!", gameObject);
		LocalizedString notEnoughTitle = iLoc.T("lblNotEnoughTokens");
		LocalizedString notEnoughBody = iLoc.T("lblNotEnoughTokensBody");
		
		ScreenManager.Instance.CreateFTUEPopup(notEnoughTitle, notEnoughBody, okPopupButton, false, false);
	}
	
	/// <summary>
	/// Returns true only when the upgrade's stats were applied now. That happens when forceFinish
	/// is set or when the upgrade has no import_time. A timed upgrade instead schedules a
	/// notification, starts the timed upgrade, pays for it here, and returns false.
	/// </summary>
	public bool DoUpgrade(Upgrade upgrade, bool forceFinish=false)
	{	
		// Actually do the upgrade
		bool appliedRightAway = false;
		if(upgrade != null) 
		{
			if(forceFinish)
			{
				UpdateStatsFromUpgrade(upgrade);
				appliedRightAway = true;
			}
			else if (upgrade.import_time > 0)
			{		
				// The delay is in seconds. Example: an import_time of 15 schedules the
				// notification 900 s ahead.
				NotificationManager.Instance.ScheduleLocalNotif(60 * upgrade.import_time, iLoc.T("localNotifUpgradeComplete",
				                                                new iLocHash(new string[] { "upgrade", iLoc.T(upgrade.name) })), NotificationManager.NotifType.UPGRADE_COMPLETE, true);
				TimedUpgradeManager.Instance.BeginUpgrade(upgrade);
				
				if (upgrade.cost_seasonal > 0)
				{
					ResourceManager.Instance.DeductSeasonal(upgrade.cost_seasonal, ResourceManager.Category.Upgrade, upgrade.name + upgrade.level);
				}
				else
				{
					ResourceManager.Instance.DeductCash(upgrade.cost_cash, ResourceManager.Category.Upgrade, upgrade.name + upgrade.level);
				}
				
				appliedRightAway = false;
				AudioManager.instance.PlayHorseSnort();
				
				Invoke("RefreshSelectedUpgrade", 0.25f);
			}
			else 
			{
				UpdateStatsFromUpgrade(upgrade);
				appliedRightAway = true;
			}
			
			if (appliedRightAway)
			{
				AchievementManager.Instance.SetAchievementComplete("ach_firstupgrade");
				
				// The level advances before UpgradeSelect, so the refresh already shows the
				// following upgrade.
				UpgradeManager.Instance.AdvanceUpgradeLevel(upgrade.tier, upgrade.category);
				UpgradeSelect();
				StartCoroutine(DoUpgradeCompleteEffects());
			}
		}
		
		return appliedRightAway;
	}

	/// <summary>
	/// Punches the cash button, title and level 0.3 s apart.
	/// </summary>
	private IEnumerator DoUpgradeCompleteEffects()
	{
		AudioManager.instance.PlayDingNeigh();
		yield return new WaitForSeconds(0.3f);
		// Unity's overloaded == reports destroyed objects as null. These checks stop the effect if
		// the screen is closed during a wait.
		if (gameObject != null && this != null && CashButton != null)
		{
			UIUtils.PunchScale(CashButton, Vector3.zero, 0.3f);
		}
		yield return new WaitForSeconds(0.3f);
		if (gameObject != null && this != null && title.gameObject != null)
		{
			UIUtils.PunchScale(title.gameObject, Vector3.zero, 0.3f);
		}
		yield return new WaitForSeconds(0.3f);
		if (gameObject != null && this != null && level.gameObject != null)
		{
			UIUtils.PunchScale(level.gameObject, Vector3.zero, 0.3f);
		}
	}
	
	/// <summary>
	/// Adds all four boosts to the horse of the upgrade's own tier. The analytics event is logged
	/// as a premium sink when the upgrade has a premium cost, otherwise as a cash sink.
	/// </summary>
	public void UpdateStatsFromUpgrade(Upgrade upgrade)
	{
		Horse horse = UserHorseManager.GetHorseByTier(upgrade.tier);
		
		horse.attr1 += upgrade.boost_attr1;
		horse.attr2 += upgrade.boost_attr2;
		horse.attr3 += upgrade.boost_attr3;
		horse.attr4 += upgrade.boost_attr4;
		if (upgrade.cost_premium > 0)
		{
			TTAnalyticsManager.Instance.TrackResourceEvent("sink", "premium", upgrade.cost_premium, "Upgrade", upgrade.name + upgrade.level);
		}
		else
		{
			TTAnalyticsManager.Instance.TrackResourceEvent("sink", "cash", upgrade.cost_cash, "Upgrade", upgrade.name + upgrade.level);
		}
	}
	
	public void EnableButton(string buttonid, bool enabled)
	{
		// Searches the whole scene by object name and toggles only its UIButton component.
		GameObject buttonObject = GameObject.Find(buttonid);
		
		UIButton button = buttonObject.GetComponent<UIButton>();
		
		button.enabled = enabled;
	}
	
	/// <summary>
	/// Switches the selected category to the finished one, even if another category is on screen.
	/// It stops the countdown and offers an equip button that reselects that category through
	/// GoToFinishedTimedUpgrade.
	/// </summary>
	private void HandleOnTimedUpgradeFinished(int tier, string category)
	{
		_lastCategoryClicked = category;
		_shouldShowCountdown = false;
		SpeedupStatus.text = iLoc.T("DELIVERED!");
		WaitLength.text = "0:00";
		
		string upgradeName = "Upgrade";
		
		Horse horse = UserHorseManager.GetHorseByTier(tier);
		int nextLevel = horse.GetNextUpgradeLevel(category);
		// The name comes from the next upgrade of the horse with the given tier. If there is none,
		// the generic "Upgrade" text is used.
		Upgrade upgrade = UpgradeManager.Instance.GetUpgrade(tier, category, nextLevel);
		
		if (upgrade != null)
		{
			upgradeName = upgrade.name;
		}
		
		PopupButton equipPopupButton = new PopupButton("EQUIP NOW!", gameObject, "GoToFinishedTimedUpgrade");
		
		ScreenManager.Instance.CreatePopup(iLoc.T("COMPLETED"),
		                                   iLoc.T(
			"upgradeTimedUpgradeFinished",
			new iLocHash(new string[]
				{
					"upgrade", iLoc.T(upgradeName)
				})),
		                                   true, equipPopupButton);
	}
	
	private void GoToFinishedTimedUpgrade()
	{
		UpgradeSelect(_lastCategoryClicked);
	}

	private void CheckForTargetedOffer()
	{
		int premiumCost = TTIAPManager.GetPremiumCostFromTimeSpan(_countdownSpan);
		// The offer screen opens only when the speed-up costs more premium than the user holds and
		// the region is past the latest tier that already showed a targeted offer.
		if (premiumCost > UserDataManager.Instance.userData.premium &&
			RegionDataManager.Instance.CUR_REGION > UserDataManager.Instance.userData.latestTargetedOfferTier)
		{
			ScreenManager.Instance.ShowTargetedOfferScreen();
		}
	}
	
	/// <summary>
	/// This mapping must stay the exact inverse of GetCategoryFromButtonId. Unknown categories are
	/// logged and return null.
	/// </summary>
	static string GetButtonUpgradeId(string upgradeCategory)
	{
		switch (upgradeCategory)
		{
		case Upgrade.CATEGORY_SPEED: return "Upgrade01";
		case Upgrade.CATEGORY_ACCESSORIES: return "Upgrade02";
		case Upgrade.CATEGORY_ACCELERATION: return "Upgrade03";
		case Upgrade.CATEGORY_BALANCE: return "Upgrade04";
		case Upgrade.CATEGORY_STAMINA: return "Upgrade05";
		case Upgrade.CATEGORY_FINISH: return "Upgrade06";
		case Upgrade.CATEGORY_BONUS: return "Upgrade07";
		default:
			Logger.Error(string.Format("Requested button upgrade id for bad upgrade category: {0}", upgradeCategory));
			return null;
		}
	}

	private static string GetCategoryFromButtonId(string buttonId)
	{
		switch (buttonId)
		{
		case "Upgrade01": return Upgrade.CATEGORY_SPEED;
		case "Upgrade02": return Upgrade.CATEGORY_ACCESSORIES;
		case "Upgrade03": return Upgrade.CATEGORY_ACCELERATION;
		case "Upgrade04": return Upgrade.CATEGORY_BALANCE;
		case "Upgrade05": return Upgrade.CATEGORY_STAMINA;
		case "Upgrade06": return Upgrade.CATEGORY_FINISH;
		case "Upgrade07": return Upgrade.CATEGORY_BONUS;
		default:
			Logger.Error(string.Format("Requested button upgrade category for bad upgrade button id: {0}", buttonId));
			return null;
		}
	}

	/// <summary>
	/// This helper and the other lookups below always use the current region as the tier.
	/// HandleOnTimedUpgradeFinished uses the tier it is given instead.
	/// </summary>
	private Upgrade GetNextUpgrade(string upgradeCategory)
	{
		return UpgradeManager.Instance.GetNextUpgrade(RegionDataManager.Instance.CUR_REGION, upgradeCategory);
	}
	
	private Upgrade GetLastUpgrade(string upgradeCategory)
	{
		return UpgradeManager.Instance.GetUpgrade(RegionDataManager.Instance.CUR_REGION, upgradeCategory, GetLastUpgradeLevel(upgradeCategory));
	}
	
	private int GetNextUpgradeLevel(string upgradeCategory)
	{
		Horse horse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_REGION);
		return horse.GetNextUpgradeLevel(upgradeCategory);
	}
	
	private int GetLastUpgradeLevel(string upgradeCategory)
	{
		Horse horse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_REGION);
		return horse.GetLastUpgradeLevel(upgradeCategory);
	}
}
