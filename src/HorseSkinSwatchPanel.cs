/*
 * Pop-up for previewing and buying horse skins. SetData builds one swatch per premium horse and
 * ShowBreedingPanel reveals the list. A swatch click arrives through
 * HorseSkinSwatch.OnSkinSelected, previews the skin on the first stable horse and slides in a
 * confirm button priced to unlock or to change. Confirming runs a balance check whose success
 * callback deducts currency, then unlocks or equips the skin and refreshes the swatches. The
 * equipped color and breed are remembered in Awake and after each change, and ResetHorse puts them
 * back when the panel closes or is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class HorseSkinSwatchPanel : MonoBehaviour
{
	public delegate void SkinSelectedHandler(PremiumHorse premiumHorse);
	public static event SkinSelectedHandler OnSkinSelected;
	public delegate void PanelClosedHandler();
	public static event PanelClosedHandler OnPanelClosed;
	
	public static void RaiseSkinSelected(PremiumHorse premiumHorse)
	{
		HorseSkinSwatchPanel.OnSkinSelected(premiumHorse);
	}
    public static void RaisePanelClosed()
    {
        HorseSkinSwatchPanel.OnPanelClosed();
    }

	public UILabel PopUpTitle;
	public UIScrollView BreedingScrollView;
	public UILabel UnlockTip;
	public GameObject BreedingPatternContainer;
	[HeaderAttribute("PrefabsTemplates")]
	public GameObject BreedingPatternPrefab;
	public GameObject BreedingDragScrollView;
	public GameObject ConfirmButton;
	public UISprite ConfirmButtonBG;
	public UILabel ConfirmButtonLabelHeader;
	public UILabel ConfirmButtonLabel;
	public UISprite ConfirmButtonCurrencyImage;
	/// <summary>
	/// Set together with _lastHorseClicked in SkinSelected. The confirm handler reads
	/// _lastHorseClicked and the success callbacks read this one.
	/// </summary>
	private PremiumHorse _lastHorseSelected;
	private List<HorseSkinSwatch> _horseSkinSwatches;
	/// <summary>
	/// Resting position of the confirm button, captured in Start; the hidden position is 120 units
	/// below it.
	/// </summary>
	Vector3 _confirmButtonPosition;
	/// <summary>
	/// The skin to restore on close. It is updated after a successful change so that a purchase is
	/// kept rather than undone.
	/// </summary>
	private string _previousEquippedHorseColor;
	private string _previousEquippedHorseBreed;

	public Color UnlockButtonColor;
	public Color ChangeAppearanceButtonColor;
	public GameObject UnlockSprite;
	public GameObject ChangeApearanceSprite;
	public GameObject PreviewPane;
	Vector3 _previewPaneLocalPos;
	private PremiumHorse _lastHorseClicked;
	/// <summary>
	/// Set by ShowBreedingPanel and cleared by ResetHorse, so the restore runs at most once per
	/// showing.
	/// </summary>
	private bool _didShow = false;
	private string _breedingPatternsTitle = string.Empty;
	
	#region Unity Overrides
	private void Awake()
	{
		HorseSkinSwatch.OnSkinSelected += SkinSelected;
		_previousEquippedHorseColor = UserHorseManager.GetActiveHorse().horsecolor;
		_previousEquippedHorseBreed = UserHorseManager.GetActiveHorse().breed;
		// Stays true while the panel exists; OnDestroy sets it back to false and unsubscribes from
		// the swatch event.
		BarnHelpers.Instance.IsBreedingActive = true;
	}

	void Start()
	{
		_confirmButtonPosition = ConfirmButton.transform.localPosition;
		// The confirm button starts 120 units below its captured position and the preview pane
		// starts 600 units to the left of its own. Both wait there until a swatch is picked.
		ConfirmButton.transform.localPosition = new Vector3(_confirmButtonPosition.x, _confirmButtonPosition.y - 120f, _confirmButtonPosition.z);
		_previewPaneLocalPos = PreviewPane.transform.localPosition;
		PreviewPane.transform.localPosition = new Vector3(_previewPaneLocalPos.x - 600f, _previewPaneLocalPos.y, _previewPaneLocalPos.z);
		PreviewPane.SetActive(false);
	}
	#endregion

	private void ResetConfirmButton()
	{
		ConfirmButton.transform.DOKill();
		ConfirmButton.transform.localPosition = new Vector3(_confirmButtonPosition.x, _confirmButtonPosition.y - 120f, _confirmButtonPosition.z);
	}

	private void ResetPreviewPane()
	{
		// DOKill stops any running tween, so the jump back to the left and the 0.33 s slide-in
		// start from a known position.
		PreviewPane.transform.DOKill();
		PreviewPane.transform.localPosition = new Vector3(_previewPaneLocalPos.x - 600f, _previewPaneLocalPos.y, _previewPaneLocalPos.z);
		PreviewPane.transform.DOLocalMove(_previewPaneLocalPos, .33f);
	}

	private void SkinSelected(PremiumHorse premiumHorse)
	{
		ResetConfirmButton();
		ResetPreviewPane();
		
		this.ConfirmButtonBG.color = ChangeAppearanceButtonColor;
		// The preview is applied to the front-end horse at index 0; the active horse's skin only
		// changes after a purchase.
		HorseTextureHelper helper = BarnHelpers.Instance.GetFrontEndHorseAtIndex(0).GetComponent<HorseTextureHelper>();
		helper.PreviewHorseTexture(premiumHorse.id, true);
		PreviewPane.SetActive(true);
		_lastHorseClicked = premiumHorse;
		this._lastHorseSelected = premiumHorse;
		
		// Picking the skin that is already equipped slides the preview back out. The confirm
		// button stays in the lower spot that ResetConfirmButton just moved it to.
		if(premiumHorse.id == UserHorseManager.GetActiveHorse().horsecolor)
		{
			PreviewPane.transform.DOLocalMoveX(_previewPaneLocalPos.x - 600f, .33f);
		}
		else
		{
			if(ConfirmButton.transform.localPosition != _confirmButtonPosition)
			{
				// The button was just reset below, so this slides it up to its resting position.
				ConfirmButton.transform.DOLocalMove(_confirmButtonPosition, .33f);
			}
			
			if(premiumHorse.isUnlocked)
			{	
				this.UnlockSprite.SetActive(false);
				this.ChangeApearanceSprite.SetActive(true);
	
				// PrimaryCurrency is matched against "premium" and "cash"; any other value leaves
				// the icon as it was.
				if(premiumHorse.PrimaryCurrency == "premium")
				{
					this.ConfirmButtonCurrencyImage.spriteName = Helpers.IconHorseshoesSpriteName;
				}
				
				if(premiumHorse.PrimaryCurrency == "cash")
				{
					this.ConfirmButtonCurrencyImage.spriteName = Helpers.IconCashSpriteName;
				}
				
				ConfirmButtonLabelHeader.text = iLoc.T("lblChangeButtonPrompt", new iLocHash("skin", iLoc.T(premiumHorse.id).ToUpper()));
				ConfirmButtonLabel.text = premiumHorse.PrimaryCurrencyAmount.ToString("#,0");
			}
			else
			{
				// Locked skins always use the unlock color and are priced at unlockCost in premium
				// currency.
				this.ConfirmButtonBG.color = UnlockButtonColor;				
				this.ConfirmButtonCurrencyImage.spriteName = Helpers.IconHorseshoesSpriteName;
				this.UnlockSprite.SetActive(true);
				this.ChangeApearanceSprite.SetActive(false);

				ConfirmButtonLabelHeader.text = iLoc.T("UNLOCK") + " " + iLoc.T(premiumHorse.id).ToUpper() + "?";
				ConfirmButtonLabel.text = premiumHorse.unlockCost.ToString("#,0");
			}
			
		}
		
	}

	
	private void OnConfirmButtonPressed()
	{
		
		// The branch decides which success callback runs. Unlocked skins cost their primary
		// currency to equip, and locked ones cost unlockCost in premium to unlock.
		if(_lastHorseClicked.isUnlocked)
		{
			ResourceManager.Instance.DoBalanceCheckWithCallbacks( 
			                                                 _lastHorseClicked.PrimaryCurrency,
			                                                 _lastHorseClicked.PrimaryCurrencyAmount,
			                                                 iLoc.T(_lastHorseClicked.id).ToUpper(),
			                                                 OnCheckSuccess,
			                                                 true);
		}
		else
		{

			ResourceManager.Instance.DoBalanceCheckWithCallbacks( 
				"premium",
				_lastHorseClicked.unlockCost,
				iLoc.T(_lastHorseClicked.id).ToUpper(),
				OnUnlockCheckSuccess,
				true
				);
		}
	}

	/// <summary>
	/// Reapplies data to the existing swatches by position. It relies on GetPremiumHorses returning
	/// the same order and no more items than when SetData built the list.
	/// </summary>
	void RefreshData()
	{
		int i = 0;
		foreach (PremiumHorse premiumHorse in PremiumHorseManager.Instance.GetPremiumHorses()) 
		{
			_horseSkinSwatches[i].SetData(premiumHorse);
			i++;
		}
		ResetConfirmButton();
	}
	
	/// <summary>
	/// Unlocking only records the texture as owned and refreshes the swatches; the skin is not
	/// equipped here.
	/// </summary>
	private void OnUnlockCheckSuccess()
	{
		ResourceManager.Instance.DeductCurrency("premium", 
		                                        _lastHorseSelected.unlockCost, 
		                                        "horse_unlock",
		                                        _lastHorseSelected.id);

		UserDataManager.Instance.userData.AddUnlockedHorseTexture(this._lastHorseSelected.id);
		
		AudioManager.instance.PlayDingNeigh ();
		RefreshData();
	}

	private void OnCheckSuccess()
	{
		ResourceManager.Instance.DeductCurrency(_lastHorseSelected.PrimaryCurrency, 
		                                        _lastHorseSelected.PrimaryCurrencyAmount, 
		                                        "horse_appearance",
		                                        _lastHorseSelected.id);

		AudioManager.instance.PlayDingNeigh ();
		
		
		// Switches the active skin with breed "hybrid". The remembered color and breed are then
		// read back from the active horse, so ResetHorse keeps this purchase on close.
		UserHorseManager.SwitchActiveHorseSkin(this._lastHorseSelected.id, "hybrid", true);
		
		this._previousEquippedHorseColor = UserHorseManager.GetActiveHorse().horsecolor;
		this._previousEquippedHorseBreed = UserHorseManager.GetActiveHorse().breed;

		RaiseSkinSelected(this._lastHorseSelected);

		PreviewPane.transform.DOLocalMoveX(_previewPaneLocalPos.x - 600f, .33f);

		if(BarnHelpers.Instance != null)
		{
			BarnHelpers.Instance.RefreshStable(false);
		}

		RefreshData();
	}

	private void ResetHorse()
	{
	    	
		// Runs only after ShowBreedingPanel. It restores the remembered skin, which discards any
		// unconfirmed preview, refreshes the stable and raises OnPanelClosed.
		if(_didShow)
        {
            _didShow = false;
            UserHorseManager.SwitchActiveHorseSkin(this._previousEquippedHorseColor, this._previousEquippedHorseBreed, false);
            if (BarnHelpers.Instance != null)
            {
                BarnHelpers.Instance.RefreshStable(false);
            }
            RaisePanelClosed();
        }
		

	}


	void OnDisable()
	{
		// Close also calls ResetHorse and then deactivates the object; ResetHorse clears the shown
		// flag, so the restore and closed event run once on that path.
		ResetHorse();
	}

	void OnDestroy()
	{
		HorseSkinSwatch.OnSkinSelected -= SkinSelected;	
		BarnHelpers.Instance.IsBreedingActive = false;
	}

	public void ShowBreedingPanel()
	{
		this.BreedingScrollView.gameObject.SetActive(true);
		this.BreedingDragScrollView.SetActive(true);
        PopUpTitle.text = this._breedingPatternsTitle;
        UnlockTip.text = iLoc.T("lblHorseUnlockProtip");
		BreedingPatternContainer.SetActive(true);
		// Invoke looks the method up by name, so renaming ScrollBreedingToTop stops the scroll
		// without a compile error.
		Invoke("ScrollBreedingToTop", 0.05f);
        _didShow = true;
	}

	private void ScrollBreedingToTop()
	{
		this.BreedingScrollView.SetDragAmount(0, 0, false);
	}

	public void SetData()
	{
		// Each call starts a new list and clones one more swatch per premium horse under the
		// container.
		_horseSkinSwatches = new List<HorseSkinSwatch>();

		var count = 0;
		var unlockedCount = 0;
		
		foreach(PremiumHorse premiumHorse in PremiumHorseManager.Instance.GetPremiumHorses())
		{

			GameObject containerEntry = GameObject.Instantiate(BreedingPatternPrefab);
			containerEntry.transform.SetParent(BreedingPatternContainer.transform);
			containerEntry.transform.localScale = Vector3.one;
			containerEntry.SetActive(true);
			HorseSkinSwatch skinSwatch = containerEntry.GetComponent<HorseSkinSwatch>();
			skinSwatch.SetData(premiumHorse);
			this._horseSkinSwatches.Add(skinSwatch);
			
			count++;

			if(premiumHorse.isUnlocked)
				unlockedCount++;
		}

		// The clones were activated one by one above, so hiding the template afterwards leaves
		// them visible.
		BreedingPatternPrefab.SetActive(false);
        _breedingPatternsTitle = iLoc.T("changeAppearanceLabel");
	}

	public void Close()
	{
        // ResetHorse runs before the fade, so the stable shows the restored skin at once. Without
        // a UIPanel nothing fades and the object stays active.
        UIPanel swatchUIPanel = this.gameObject.GetComponent<UIPanel>();
		this.ResetHorse();
        if (swatchUIPanel != null)
        {
            DOTween.To(() => swatchUIPanel.alpha, x => swatchUIPanel.alpha = x, .0f, .25f).SetEase(DG.Tweening.Ease.OutSine)
                                .OnComplete(() =>
                                {
                                    this.gameObject.SetActive(false);
                                });
        }
	
	}
	
	public void OnCloseButtonPressed()
	{
		Close();
		AudioManager.instance.PlayButtonSound();
	}

}
