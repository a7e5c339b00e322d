/*
 * HUD button that rotates through the sales currently on offer. Refresh builds the list from a
 * special race offer, the first-time offer and one hud-tagged bundle. Update calls
 * CheckForOtherSales every 15 seconds, which fades the button out, moves to the next sale, redraws
 * through OneTimeGuiUpdate and fades back in. Once a second ConstantGuiUpdate rewrites the
 * countdown, and it hides the button when the index has no sale. A click runs the callback chosen
 * for the sale on show, or opens the premium store if no callback has been chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class HudSaleButtonComponent : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel TimeLabel;
	public UISprite Outline;
	public UISprite Icon;
	public UITexture DynamicTexture;
	public Color NormalSaleTextColor;
	public SpecialEventGraphic SpecialGraphic;
	public SpecialEventGraphic SpecialGraphicShadow;
	/// <summary>
	/// Starts at 15 so the first Update triggers a sale check straight away; _secondCounter starts
	/// at 1 for the same reason.
	/// </summary>
	float _cycleCounter = 15f;
	float _secondCounter = 1f;
	private Action _buttonCallback;
	
	private enum SaleType
	{
			FirstTimeOffer,
			SpecialOffer,
			HudItem
	}
	
	private List<SaleType> _availableSales;
	private int _activeSaleIdx = 0;

	private UIWidget _widget;
	private float _cachedGameTime;
	private TTStoreItem _cachedHudItem;
	/// <summary>
	/// The texture the widget holds at startup, kept as the fallback for hud items without a
	/// texture of their own.
	/// </summary>
	private Texture2D _placeholderHudTexture;

	void Awake()
	{
		_placeholderHudTexture = DynamicTexture.mainTexture as Texture2D;
		DynamicTexture.gameObject.SetActive(false);
		_widget = gameObject.GetComponent<UIWidget>();
		_cachedGameTime = UserDataManager.Instance.userData.elapsedGameTime;
	}

	void Start () 
	{
	}


    public void SetData() 
	{
        SpecialGraphic.UpdateGraphic(SpecialEventGraphic.EVENT_GRAPHIC.NONE);
        SpecialGraphicShadow.UpdateGraphic(SpecialEventGraphic.EVENT_GRAPHIC.NONE);
	}
	
	// Update is called once per frame
	void Update () 
	{
		_secondCounter += Time.deltaTime;
		_cycleCounter += Time.deltaTime;

		_cachedGameTime += Time.deltaTime;

		//cycle beteen sales every 15 seconds
		if(_cycleCounter > 15)
		{
			CheckForOtherSales();
			_cycleCounter = 0;
		}

		//do timer(s) update every second
		if(_secondCounter > 1)
		{
			_secondCounter = 0;
			ConstantGuiUpdate();
		}
	}

	private void OneTimeGuiUpdate()
	{
		SpecialGraphic.gameObject.SetActive(false);
		DynamicTexture.gameObject.SetActive(false);
		TitleLabel.text = string.Empty;
		
		// Both callers check or wrap the index before this runs.
		SaleType type = _availableSales[_activeSaleIdx];
		
		switch(type)
		{
		case SaleType.FirstTimeOffer:
			TitleLabel.text = iLoc.T("STARTING OUT CASH PACK");
			
			_buttonCallback = ScreenManager.Instance.ShowFirstTimeOfferScreen;
			
			Icon.spriteName = "Cash03";
			break;
		case SaleType.HudItem:
			
			TTStoreItem hudItem = TTStoreItemManager.Instance.GetFirstStoreItemByTag(TTStoreItemTag.hud) ?? _cachedHudItem;
			Icon.spriteName = string.Empty;
			if(hudItem != null && !string.IsNullOrEmpty(hudItem.sprite))
			{
				Icon.spriteName = hudItem.sprite;
			}
			
			// hudItem is not null here: Refresh lists this sale only with the bundle it cached, which
			// stands in when the store no longer lists a hud item.
			TitleLabel.text = hudItem.LocalizedTitle;
			// Hud sales force white text. The fade in CheckForOtherSales sets NormalSaleTextColor
			// back before the next sale is drawn.
			TitleLabel.color = Color.white;
			TimeLabel.color = Color.white;
			_buttonCallback = ScreenManager.Instance.ShowInterstitialPopup;
			DynamicTexture.gameObject.SetActive(true);
			if(hudItem.HudTexture != null)
			{
				DynamicTexture.mainTexture = hudItem.HudTexture;
			}
			else
			{
				DynamicTexture.mainTexture = _placeholderHudTexture;
			}
			
			break;
		case SaleType.SpecialOffer:
			// Title and graphics come from the race deal variables; ConstantGuiUpdate fills in the
			// countdown later.
			string raceId = TTRuntime.Instance.Variables.raceDealRaceId;

			string raceName = TTRuntime.Instance.Variables.raceDealRaceName;
			TitleLabel.text = raceName + " SALE!";
			SpecialGraphic.gameObject.SetActive(true);
			this.SpecialGraphic.UpdateGraphic(raceId);
						
			SpecialGraphicShadow.UpdateGraphic(raceId);
			
			_buttonCallback = ScreenManager.Instance.ShowTimedSpecialOfferScreen;
			Icon.spriteName = "Gold03";
			break;
		}
	}
	
	private void CheckForOtherSales()
	{
		// Nothing happens until Refresh has built a list and the index falls inside it.
		if(_availableSales != null && _availableSales.Count > _activeSaleIdx)
		{
			// With several sales the switch is animated: a 0.5 s fade out, then the index advances
			// and wraps and the counters reset. Setting _secondCounter to 1 makes the next frame
			// redraw the countdown, and the 15 s wait restarts. The sale is redrawn and fades back
			// in over 0.5 s. A single sale is redrawn in place.
			if(_availableSales.Count > 1)
			{
				
				DOTween.To( ()=> _widget.alpha,x=> _widget.alpha = x, 0, .5f )
					   .OnComplete(()=>{
							_activeSaleIdx++;
						
							if(_activeSaleIdx >= _availableSales.Count)
							{
								_activeSaleIdx = 0;
							}
	
							TitleLabel.color = NormalSaleTextColor;
							TimeLabel.color = NormalSaleTextColor;						
	
							Logger.Info ("CheckForOtherSales()--OnComplete()", "cyan");
	
							_secondCounter = 1;
							_cycleCounter = 0;
							OneTimeGuiUpdate();
					
							DOTween.To(()=>_widget.alpha,x=>_widget.alpha=x, 1f, .5f );
						});
			}
			else
			{
				OneTimeGuiUpdate ();
			}
		}
	}
	
	private void ConstantGuiUpdate()
	{
		
		if(_availableSales != null && _availableSales.Count > _activeSaleIdx)
		{
			SaleType type = _availableSales[_activeSaleIdx];
			
			switch(type)
			{
			case SaleType.FirstTimeOffer:
				
				// Once elapsed game time passes the offer duration, the offer flag is cleared and
				// Refresh rebuilds the list without it.
				if(UserDataManager.Instance.userData.elapsedGameTime > FirstTimeOfferScreenScript.FIRSTTIME_OFFER_DURATION)
				{
					UserDataManager.Instance.userData.isFirstTimeOfferAvailable = false;
					Refresh();

					return;
				}
				
				// Example: a duration of 3600 with 600 s elapsed leaves 3000 s to format.
				float firstTimeOfferCurrentDuration = (float)(FirstTimeOfferScreenScript.FIRSTTIME_OFFER_DURATION - UserDataManager.Instance.userData.elapsedGameTime);
				string timeString = UIUtils.GetTimeStringFromSecs(firstTimeOfferCurrentDuration);

				this.TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", timeString));
				break;
			case SaleType.HudItem:
				// Uses _cachedHudItem from Refresh, not the item looked up in OneTimeGuiUpdate. A bundle
				// without a texture of its own keeps the placeholder.
				if(_cachedHudItem.HudTexture != null && this.DynamicTexture.mainTexture != _cachedHudItem.HudTexture)
				{
					this.DynamicTexture.mainTexture = _cachedHudItem.HudTexture;
				}
				
				if(_cachedHudItem.actualExpirationDate != null)
				{
					TimeSpan difference = _cachedHudItem.actualExpirationDate - TTDateTime.Now;

					// Only a positive remainder is written; past expiry the label keeps its last
					// text.
					if(difference.TotalSeconds > 0)
					{
						string expiresInText = UIUtils.GetTimeStringFromSecs(difference.TotalSeconds);

						TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", expiresInText));
					}
				}
				else
				{
					this.TimeLabel.text = string.Empty;	
				}
								
				break;
			case SaleType.SpecialOffer:
				
				int specialOfferSecondsRemaining = UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining;
				
				// At zero the label keeps its last text, and the offer stays listed until Refresh
				// runs again.
				if(specialOfferSecondsRemaining > 0)
				{
					string expiresInTime = UIUtils.GetTimeStringFromSecs(specialOfferSecondsRemaining);

					this.TimeLabel.text = iLoc.T("expiresInTime", new iLocHash("time", expiresInTime));
				}
				
				break;
			}
		}

		else //hide until refreshed
		{
			// Deactivating also stops Update, so the button stays hidden until it is reactivated
			// from outside.
			gameObject.SetActive (false);
		}
	}

	public void Refresh()
	{
		User user = UserDataManager.Instance.userData;
		// Order here sets rotation order: special offer, first-time offer, then at most one hud
		// bundle. An index past the end of a shorter list goes back to the first sale.
		_availableSales = new List<SaleType>();
		
		_cachedGameTime = user.elapsedGameTime;
		
		if(user.specialRaceOfferSecondsRemaining > 0)
		{
			_availableSales.Add(SaleType.SpecialOffer);
		}
		
		if(user.isFirstTimeOfferAvailable)
		{
			_availableSales.Add(SaleType.FirstTimeOffer);
		}

		//bundles
		List<TTStoreItem> hudItems = TTBundleManager.Instance.GetMyActiveBundles();

		foreach(TTStoreItem item in hudItems)
		{
			// Only the first hud-tagged bundle is used, and null entries are skipped.
			if(item != null && item.HasTag(TTStoreItemTag.hud))
			{
				_cachedHudItem = item;
				_availableSales.Add(SaleType.HudItem);
				break;
			}
		}
		
		if(_activeSaleIdx >= _availableSales.Count)
		{
			_activeSaleIdx = 0;
		}
		
		Logger.Info ("Refresh: _availableSales.Count= " + _availableSales.Count.ToString(), "cyan");
	}
	
	public void OnButtonClicked()
	{
		if(AudioManager.instance != null)
			AudioManager.instance.PlayButtonSound();

		// _buttonCallback stays null until OneTimeGuiUpdate has drawn a sale, so a click before
		// that opens the premium store.
		if(_buttonCallback != null)
		{
			_buttonCallback();
		}
		else
		{
			ScreenManager.Instance.ShowBuyPremiumScreen ();
		}
		
	}
}
