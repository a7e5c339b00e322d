using UnityEngine;

/// <summary>
/// One store offer button; stays non-clickable until Initialize supplies its store item.
/// </summary>
public class IAPButtonComponent : MonoBehaviour
{
	#region References
	public GameObject PurchaseButton;
	public UILabel TitleLabel;
	public LocalizedPriceLabel LocPriceLabel;
	public UILabel PriceLabel;
	public UILabel DiscountLabel;
	public UISprite HighlightSprite;
	public UILabel HighlightLabel;
	public GameObject BestValueGraphic;
	public UIDragScrollView ScrollDrag;
	public SpecialEventGraphic SpecialArtSprite;
	
	[Header("Bundle Objects")]
	public GameObject BundleItemContainer;
	public UISprite BundleCashIcon;
	public UISprite BundlePremiumIcon;
	public UILabel BundleCashRewardLabel;
	public UILabel BundlePremiumRewardLabel;
	
	[Header("Non-Bundle Objects")]
	public GameObject SingleItemContainer;
	public UISprite SingleIcon;
	public UILabel SingleRewardLabel;
	public UISprite SingleRewardLabelIcon;
	#endregion

	#region Private Members
	
	private TTStoreItem _ttStoreItem;
	public IAPSpecialBundleOverlay SpecialOverlay;
	public GameObject IAPGlintAnimation;
	private bool _isInitialized;
	
	#endregion
	
	#region Unity Methods
	private void Awake()
	{
		PurchaseButton.SetActive(false);
		SpecialOverlay.gameObject.SetActive(false);
		IAPGlintAnimation.gameObject.SetActive(false);
	}
	#endregion
	
	#region Public Methods
	
	public void Initialize(TTStoreItem item, UIScrollView scrollParent)
	{
		_ttStoreItem = item;
		Logger.Info("IAPButton::Initialize "+item.productId, "cyan");
		
		//enable our purchase button interaction now that we are being initialized with our store item info
		PurchaseButton.SetActive(true);
		
		gameObject.name = "Btn_"+item.productId;
		
		//set our title \ subtitle labels
		TitleLabel.text 	= item.title.ToLoc();

		// costUsd is in cents, so 499 shows as 4.99 in the device currency format; the localized
		// label below shows the store's own price.
		PriceLabel.text 	= (item.costUsd / 100d).ToString("C");
		
		LocPriceLabel.productId = item.productId;
		LocPriceLabel.UpdateLabel();
		
		//enable/disable our single vs. bundle item indicator icons and the respective number labels
		SingleItemContainer.SetActive(true);
		// An item with both cash and premium is a bundle; one with neither leaves the single
		// container shown with whatever it held before.
		if (item.premium > 0 && item.cash > 0) //BUNDLE
		{
			//toggle our reward item groups
			SingleItemContainer.SetActive(false);
			BundleItemContainer.SetActive(true);
			
			//fill in our reward display items (cash & premium icons + amounts)
			BundleCashRewardLabel.text 		= item.cash.ToString("#,0");
			BundlePremiumRewardLabel.text 	= item.premium.ToString("#,0");

			// Bundle sprite names come as "cashSprite,premiumSprite"; any other count falls back
			// to default icons and logs an error.
			string[] both = item.sprite.Split(',');
			if(both.Length == 2)
			{
				BundleCashIcon.spriteName = both[0];
				BundlePremiumIcon.spriteName = both[1];
			}
			else
			{
				BundleCashIcon.spriteName = "Cash02";
				BundlePremiumIcon.spriteName = "Gold02";
				Logger.Error("incorrectly formatted sprite names for IAPButton " + item.productId);
			}
		}
		else if (item.cash > 0)	//SINGLE
		{
			//fill in our reward display item (cash  amount)
			SingleIcon.spriteName 				= item.sprite;
			SingleRewardLabel.text 				= item.cash.ToString("#,0");
			SingleRewardLabelIcon.spriteName 	= Helpers.IconCashSpriteName;
		}
		else if (item.premium > 0) //SINGLE
		{
			//fill in our reward display item (premium amount)
			SingleIcon.spriteName 				= item.sprite;
			SingleRewardLabel.text 				= item.premium.ToString("#,0");
			SingleRewardLabelIcon.spriteName 	= Helpers.IconHorseshoesSpriteName;
		}
		
		//set our scroll drag to point to the scroll view provided
		ScrollDrag.scrollView = scrollParent;
		
		//check and see if we should setup our discount overlay
		string discountString = UIUtils.GetDiscountString(item.premium, item.cash, item.costUsd);
		// An empty discount string means no discount, and the label is hidden.
		if (discountString != string.Empty)
		{
			DiscountLabel.text = 								discountString + " " + "DISCOUNT".ToLoc();
			DiscountLabel.gameObject.SetActive(true);
		}
		else
		{
			DiscountLabel.gameObject.SetActive(false);
		}
		
		//check and see if we need to show a "highlight" on this item
		HighlightLabel.text = string.Empty;
		HighlightSprite.color = new Color(0f, 0f, 0f, 0f);
		BestValueGraphic.SetActive(false);
		if (item.mostPopular)
		{
			HighlightLabel.text = 			"MOST POPULAR".ToLoc();
			HighlightSprite.color = 		new Color32(89, 142, 174, 255);
		}
		else if (item.greatDeal)
		{
			HighlightLabel.text = 			"GREAT DEAL!".ToLoc();
			HighlightSprite.color = 		new Color32(248, 115, 12, 255);
		}
		else if (item.bestValue)
		{
			BestValueGraphic.SetActive(true);
		}
		
		//check to see if this is our special event \ tourney deal
		if (item.HasTag(TTStoreItemTag.limited_bundle) && !string.IsNullOrEmpty(TTRuntime.Instance.Variables.raceDealRaceId))
		{
			SpecialArtSprite.UpdateGraphic(TTRuntime.Instance.Variables.raceDealRaceId);
		}
		else
		{
			SpecialArtSprite.UpdateGraphic(string.Empty);
		}
		
		_isInitialized = true;
	}
	
	public void PlayIAPGlintAnimation()
	{
		IAPGlintAnimation.SetActive(true);
		IAPGlintAnimation.GetComponent<Animator>().Play("DoubleShineStoreItem");
	}

	public void ShowSpecialOverlay()
	{
		SpecialOverlay.gameObject.SetActive(true);
		SpecialOverlay.Initialize(_ttStoreItem);
		
		
	}
	
	#endregion

	#region On Button Click
	public void OnButtonClick()
	{
		// Clicks before Initialize are ignored, as there is no store item to buy.
		if (_isInitialized)
		{
			ResourceManager.Instance.ConfirmPurchase(_ttStoreItem, null);
		}
	}
	#endregion
}
