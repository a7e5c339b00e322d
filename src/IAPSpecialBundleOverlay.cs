using System;
using UnityEngine;

public class IAPSpecialBundleOverlay : MonoBehaviour 
{
	private const float PriceLabelStandardPosY = 																		64f;
	private const float PriceLabelDiscountPosY = 																		64f;

	public UITexture ItemImage;
	
	[Header("Special Purchase Button")]
	public LocalizedPriceLabel LocPriceLabel;
	public UILabel PriceLabel;
	public UILabel RegularPriceLabel;
	public LocalizedPriceLabel LocRegularPriceLabel;
	public GameObject StrikeThrough;
	public GameObject DiscountPercentageCallout;
	public UILabel DiscountPercentage;
	
	[Header("TimeRemaining")]
	public GameObject TimeRemainingHolder;
	public UILabel TimeRemainingLabel;
	public UISprite TimeRemainingBacking;
	
	[Header("DynamicContent")]
	public GameObject DynamicTitleHolder;
	public UILabel DynamicTitle;
	public GameObject DynamicRewardItem01;
	public UILabel DynamicRewardItem01_Label;
	public UISprite DynamicRewardItem01_Icon;
	public GameObject DynamicRewardItem02;
	public UILabel DynamicRewardItem02_Label;
	public UISprite DynamicRewardItem02_Icon;
	
	private TTStoreItem _myItem;
	/// <summary>
	/// Starts at 1 so the first frame with any elapsed time refreshes the countdown at once.
	/// </summary>
	private float _elapsed = 1f;
	
	private void Awake()
	{
	}
	
	private void Update()
	{
		//update our dynamic countdown every second or so....
		//only if we should be updating this...(if we have an end date.)
		_elapsed += Time.deltaTime;
		// Throttles the countdown refresh to roughly once per second.
		if (_elapsed > 1f) 
		{
			_elapsed = 0f;
			DoTimeRemainingLabelUpdate();
		}
	}
	
	private void DoTimeRemainingLabelUpdate()
	{
		if(_myItem != null && _myItem.actualExpirationDate != null)
		{
			ShowTimeRemaining(true);
			
			TimeSpan t = _myItem.actualExpirationDate - TTDateTime.Now; 
			TimeRemainingLabel.text = UIUtils.GetLongerTimeStringFromSecs(t.TotalSeconds);
			
			// Once the offer has expired, this screen is replaced by the premium purchase screen;
			// this repeats about once a second while it stays active.
			if (t.TotalSeconds <= 0)
			{
				AudioManager.instance.PlayButtonSound();
				ScreenManager.Instance.ShowBuyPremiumScreen();
			}
		}
		else
		{
			TimeRemainingLabel.text = "---";
			ShowTimeRemaining(false);
		}
	}
	
	public void Initialize(TTStoreItem item)
	{
		_myItem = item;
		
		SetDynamicTitle(item.title);

		PriceLabel.text = 	(item.costUsd / 100d).ToString("C");
		
		LocPriceLabel.productId = item.productId;
		LocPriceLabel.UpdateLabel();
		
		ShowDiscountedPrice(item.showDynamicDiscount);
		
		ShowDynamicRewards(item.showDynamicRewards);
		
		if(item.StoreItemTexture != null)
		{
			ItemImage.mainTexture = item.StoreItemTexture;
		}

	}
	
	/// <summary> 
	/// Sets the text of the special offer title. 
	/// </summary>
	/// <param name="title">
	/// A <see cref="System.String"/>
	/// </param>
	private void SetDynamicTitle(string title)
	{
		// Uses the item's localized title; the title argument is not read.
		DynamicTitle.text = _myItem.LocalizedTitle;
	}
	
	/// <summary> 
	/// Sets the visibility of the Dynamic timer. 
	/// </summary>
	/// <param name="Show">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void ShowTimeRemaining(bool Show)
	{
		TimeRemainingHolder.SetActive(Show);
	}
	
	/// <summary> 
	/// Sets a strikethrough through the normal pricing and shows 'sale' pricing as well as percentage deducted. 
	/// </summary>
	/// <param name="showDiscount">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void ShowDiscountedPrice(bool showDiscount)
	{
		Vector3 tmpPriceLabelPos = PriceLabel.transform.localPosition; //																			just an easier path..

		DiscountPercentageCallout.SetActive(showDiscount);
		StrikeThrough.SetActive(showDiscount);
		RegularPriceLabel.gameObject.SetActive(showDiscount);
		
		// The strikethrough and callout follow showDiscount alone, but the old price and percent
		// are filled only when a discount string also exists.
		string discountString = UIUtils.GetDiscountString(_myItem.premium, _myItem.cash, _myItem.costUsd);
		
		if (showDiscount && discountString != string.Empty)
		{
			tmpPriceLabelPos.y = PriceLabelStandardPosY;
			PriceLabel.transform.localPosition = tmpPriceLabelPos;

			// Rebuilds the undiscounted price in cents from the discount percent: a 50% discount
			// on 500 gives 0.5 * 500 + 500 = 750.
			float priceWithoutDiscount = (UIUtils.GetDiscountPct(_myItem.premium, _myItem.cash, _myItem.costUsd)/100f)  * _myItem.costUsd + _myItem.costUsd; //.9113 or 91% or $7.50
			RegularPriceLabel.text =(priceWithoutDiscount / 100d).ToString("C");
			
			//display the 50% off, etc. bling 
			float pctOff = (priceWithoutDiscount-_myItem.costUsd)/priceWithoutDiscount;

			discountString = (pctOff *100f).ToString("N0") + "%";
			
			DiscountPercentage.text = discountString;		
		}
		else
		{
			tmpPriceLabelPos.y = PriceLabelStandardPosY;
			PriceLabel.transform.localPosition = tmpPriceLabelPos;
			
			
		}
	}
	
	/// <summary> 
	/// Dynamilcaly generated cash & premium reward amount(s) for the offer. 
	/// </summary>
	/// <param name="show">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void ShowDynamicRewards(bool show)
	{
		DynamicRewardItem01.SetActive(show);
		DynamicRewardItem02.SetActive(show);
		
		if(show)
		{
			// A slot with no amount of its kind is hidden even when rewards are shown.
			if(_myItem.cash > 0)
			{
				DynamicRewardItem01_Label.text = _myItem.cash.ToString("#,0");
				DynamicRewardItem01_Icon.spriteName = Helpers.IconCashSpriteName;
			}
			else if (_myItem.cash <= 0)
			{
				DynamicRewardItem01.SetActive(false);
			}
			
			if(_myItem.premium > 0)
			{
				DynamicRewardItem02_Label.text = _myItem.premium.ToString("#,0");
				DynamicRewardItem02_Icon.spriteName = Helpers.IconHorseshoesSpriteName;
			}
			else if (_myItem.premium <= 0)
			{
				DynamicRewardItem02.SetActive(false);
			}
		}
	}
}
