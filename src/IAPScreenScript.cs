/*
 * Store popup that lists purchasable items for one category (cash, premium or limited bundles),
 * plus an optional Tapjoy offer button. Initialize or Refresh sets the category, destroys the old
 * buttons, lays out new ones left to right, and updates the title and the other-currency button. A
 * 0.1-second tween then centers on the middle button and turns scrolling on only when there are
 * more than three buttons. A successful purchase or the exit button slides the screen down and
 * closes it. Awake and OnDestroy pair the purchase subscription with the 3D camera toggling.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IAPScreenScript : TTPopupBase
{
	[Header("Components")]
	public GameObject IAPButtonPrefab;
	public GameObject TapjoyButtonPrefab;
	public UILabel ScreenTitle;
	public Transform ButtonContainer;
	public UILabel BuyOtherCurrencyButtonLabel;
	public UISprite BuyOtherCurrencyIcon;
	public UIScrollView ButtonScrollView;
	public UICenterOnChild Centerer;
	
	// Private
	private List<GameObject> _iapButtons;
	/// <summary>
	/// X offset for the next button; Refresh resets it to 0 and each button advances it by
	/// ButtonSpacing, so with the default spacing the buttons sit at 0, 295 and 590.
	/// </summary>
	private int _xPos;
	/// <summary>
	/// Counts item and Tapjoy buttons alike; it drives Tapjoy placement and whether scrolling is
	/// enabled.
	/// </summary>
	private int _numButtonsOnScreen;
	public int ButtonSpacing = 295;
	
	// Filter Flags
	private TTStoreItemTag _iapCategory = TTStoreItemTag.cash;
	
	private void Awake()
	{
		PopupInit(true);

		HUDScript.Instance.ShowHUD();
		HUDScript.Instance.SetAddButtonVisibility(false);
		
		ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
		
		BarnHelpers.Instance.Disable3dCameras();
	}
	
	private void OnDestroy()
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;	
		
		BarnHelpers.Instance.EnableLastCamera();
	}
	
	private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		if(wasSuccess)
		{
			// Any successful purchase closes the store; a failed one leaves it open.
			OnExitScreen();
		}
	}
	
	#region Public
	
	public void Initialize(TTStoreItemTag iapCategory)
	{
		Refresh(iapCategory);
	}
	
	public void Refresh(TTStoreItemTag iapCategoryFilter)
	{
		_xPos = 0;
		_iapCategory = iapCategoryFilter;
		RefreshButtons();
		UpdateScreenLabels();
	}
	#endregion
	
	#region Private

	private void RefreshButtons()
	{
		if(_iapButtons != null)
		{
			foreach(var button in _iapButtons)
			{
				// Removes the previous category's buttons before the new list is built.
				Destroy(button);
			}
		}
		_iapButtons = new List<GameObject>();

		BringInNewButtons();
	}

	private void BringInNewButtons()
	{
		List<TTStoreItem> items = TTStoreItemManager.Instance.GetTTStoreItemsByTag(_iapCategory);
		_numButtonsOnScreen = 0;
		// Tapjoy placement is a 1-based slot; categories other than the three below keep the item
		// count, which puts the button just before the last item.
		var tapjoyButtonPlacement = items.Count;
		var tapjoyEnabled = TTOfferWallManager.IsEnabled();
		var tjButtonAdded = false;
		
		if (_iapCategory == TTStoreItemTag.cash)
		{
			tapjoyButtonPlacement = TTRuntime.Instance.Variables.tapjoyButtonPlacementCash;
		}
		else if (_iapCategory == TTStoreItemTag.premium)
		{
			tapjoyButtonPlacement = TTRuntime.Instance.Variables.tapjoyButtonPlacementPremium;
		}
		else if (_iapCategory == TTStoreItemTag.limited_bundle)
		{
			tapjoyButtonPlacement = 0; // never show tapjoy button on limited_bundle
		}
		
		if (tapjoyButtonPlacement <= 0) tapjoyEnabled = false; // 0 means disable
		
		foreach(TTStoreItem item in items)
		{					
			// Matches once, before the item that would take that slot; for example, placement 2
			// puts Tapjoy second and shifts the second item to third. Adding the button raises the
			// count, so this cannot match again.
			if (tapjoyEnabled && _numButtonsOnScreen + 1 == tapjoyButtonPlacement)
			{
				// add tapjoy button
				tjButtonAdded = AddTapjoyButton();
			}
			
			GameObject button = UnityEngine.Object.Instantiate(IAPButtonPrefab) as GameObject;
			button.transform.SetParent(ButtonContainer);
			button.transform.ResetToZero();
			button.transform.localPosition = new Vector3(_xPos, 0, 0);
			_xPos += ButtonSpacing;
			
			IAPButtonComponent iapComponent = button.GetComponent<IAPButtonComponent>();
			iapComponent.Initialize(item, ButtonScrollView);
			_iapButtons.Add(button);
			_numButtonsOnScreen++;
			
			if(item.HasTag(TTStoreItemTag.interstitial))
			{
				iapComponent.PlayIAPGlintAnimation();
				iapComponent.ShowSpecialOverlay();
			}
		}
		
		// A placement past the last slot, such as 8 with 5 items, never matches in the loop, so
		// the button is added at the end.
		if (!tjButtonAdded && tapjoyEnabled)
		{
			// Add at back of array
			AddTapjoyButton();
		}
		
		// Center now
		int delayValue = 0;
		// Tweens a throwaway int purely as a 0.1-second timer to run CenterScrollView.
		DOTween.To(() => delayValue, x => delayValue = x, 1, 0.1f).OnComplete(CenterScrollView);
	}

	private bool AddTapjoyButton()
	{
		GameObject button = UnityEngine.Object.Instantiate(TapjoyButtonPrefab) as GameObject;
		button.transform.SetParent(ButtonContainer);
		button.transform.ResetToZero();
		button.transform.localPosition = new Vector3(_xPos, 0, 0);
		
		TapjoyButtonComponent tjComponent = button.GetComponent<TapjoyButtonComponent>();
		tjComponent.Initialize(_iapCategory);
		
		_iapButtons.Add(button);
		_numButtonsOnScreen++;
		_xPos += ButtonSpacing;

		return true;
	}

	private void CenterScrollView()
	{
		// Picks the middle button; with 5 buttons index 2 is centered. An empty list centers
		// nothing.
		GameObject objToCenter = _iapButtons.Count > 0 ? _iapButtons[_iapButtons.Count / 2] : null;
		
		if(objToCenter != null)
		{
			Logger.Info("Centering on " + objToCenter.name, "cyan");
			Centerer.CenterOn(objToCenter.transform);
			Centerer.enabled = false; // Turn this off to look pretty.
		}
		
		// Three or fewer buttons, counting Tapjoy, leave the scroll view disabled.
		if(_numButtonsOnScreen > 3)
		{
			ButtonScrollView.enabled = true;
		}
		else
		{
			ButtonScrollView.enabled = false;
		}
	}
	
	private void UpdateScreenLabels()
	{
		if(_iapCategory == TTStoreItemTag.cash)
		{
			ScreenTitle.text = iLoc.T("lblBuyCash");
			BuyOtherCurrencyIcon.spriteName = Helpers.IconHorseshoesSpriteName;
			BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyHorseshoes");
		}
		else if(_iapCategory == TTStoreItemTag.premium)
		{
			ScreenTitle.text = iLoc.T("lblBuyHorseshoes");
			BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyCash");
			BuyOtherCurrencyIcon.spriteName = Helpers.IconCashSpriteName;
		}
		else //limited_bundle
		{
			ScreenTitle.text = iLoc.T("lblSpecialsButton");
			BuyOtherCurrencyIcon.spriteName = Helpers.IconHorseshoesSpriteName;
			BuyOtherCurrencyButtonLabel.text = iLoc.T("lblBuyHorseshoes");
		}
	}
	#endregion
	
	#region Button Handlers	
	public void OnEarnPressed()
	{
		AdManager.Instance.ShowVideoAd(OnVideoComplete, 1, "IAPScreenScript-" + _iapCategory);
	}
	
	public void OnVideoComplete(bool success)
	{
		if(success)
		{
			// Grants one premium unit, and only when the ad reports success.
			ResourceManager.Instance.AddPremium(1, ResourceManager.Category.ADS, "videoAd-" + _iapCategory);
			HUDScript.Instance.DoHUDUpdate();
			
			// Show the popup
			ScreenManager.Instance.CreateRewardPopup(0, 1, LocalizationKey.SUCCESS);
		}
	}
	
	public void OnViewOtherCurrencyPressed()
	{
		AudioManager.instance.PlayButtonSound();
		
		// Premium switches to cash; cash and limited bundles both switch to premium.
		if(_iapCategory == TTStoreItemTag.premium)
		{
			Refresh(TTStoreItemTag.cash);
		}
		else
		{
			Refresh(TTStoreItemTag.premium);
		}
	}

	public void OnExitScreen()
	{
		AudioManager.instance.PlayButtonSound();
		
		HideScreen();
	}
	
	public void HideScreen(System.Action exitFunction = null)
	{
		BarnHelpers.Instance.EnableLastCamera();
		
		// With no exit function given, the popup closes after the 0.25-second slide.
		if(exitFunction == null)
		{
			exitFunction = ClosePopup;
		}

		HUDScript.Instance.SetAddButtonVisibility(true);
		HUDScript.Instance.DoHUDUpdate();	 
		UIUtils.SlideDown(gameObject, 0.25f, exitFunction);
	}	
	#endregion
}
