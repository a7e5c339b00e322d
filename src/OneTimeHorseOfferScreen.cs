/*
 * Offers a one-time trade for the premium horse seen last, priced either as an in-app purchase or
 * at 25 percent off in game currency. Start chooses the price path and records it in
 * _showIapOffer. SwitchHorses then starts the matching payment, and both paths end in
 * FinalizeHorseSelection; the in-app path gets there through the static OnPurchaseFinished event
 * subscribed in Awake.
 */
using UnityEngine;
using DG.Tweening;
using RenmeTec;

public class OneTimeHorseOfferScreen : MonoBehaviour
{

	GameObject _generatedFakePremiumHorse;

	public GameObject FakePremiumHorsePrefab;

	public UILabel HorseRarityLabel;
	public UISprite HorseMedalSprite;
	public UILabel Message;

	public UILabel CostLabel;
	public UILabel DiscountTagLabel;
	public GameObject DiscoutnTag;
	public UISprite CostIcon;

	PremiumHorse _myPremiumHorse;
	bool _showIapOffer;

	void Awake()
	{
		// Removed again in OnDestroy, so the static event keeps no handler for a destroyed screen.
		ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
	}

	void OnDestroy()
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;
	}

	// Use this for initialization
	void Start()
	{
		if (HUDScript.Instance != null)
		{
			HUDScript.Instance.DisableBackButton();
		}

		_generatedFakePremiumHorse = Instantiate(FakePremiumHorsePrefab);
		_generatedFakePremiumHorse.GetComponent<PremiumHorseCutscene>().SetData(PremiumHorseManager.Instance.LastHorseControllerSeen, false);
		_generatedFakePremiumHorse.GetComponent<PremiumHorseCutscene>().SetOneTimeOffer();
		_myPremiumHorse = PremiumHorseManager.Instance.LastHorseControllerSeen.MyPremiumHorse;

		PremiumHorseRarity rarityType = PremiumHorseManager.Instance.GetRarityFromPremiumHorse(_myPremiumHorse);

		HorseRarityLabel.text = iLoc.T(rarityType.ToString());
		HorseMedalSprite.color = PremiumHorseManager.Instance.GetColorFromRarity(rarityType);

		_showIapOffer = false;
		string offerReference = "usd";

		// The in-app price is used only when the runtime flag is set and a store item exists for
		// the horse's trade SKU; otherwise the currency path below runs.
		if (TTRuntime.Instance.PurchaseBehaviour.force_horsetrade_iap)
		{
			TTStoreItem ttStoreItem = TTStoreItemManager.Instance.GetTTStoreItemByItemId(_myPremiumHorse.tradeSku);
			if (ttStoreItem != null)
			{
				_showIapOffer = true;
				CostIcon.spriteName = string.Empty;

				CostLabel.text = TTIAPManager.Instance.GetLocalizedPriceString(ttStoreItem.productId);
				DiscountTagLabel.text = iLoc.T("percentOff", new iLocHash(new string[] { "percent", _myPremiumHorse.pctOff.ToString() }));
			}
		}

		if (!_showIapOffer)
		{
			// copy out direct currency amount

			if (_myPremiumHorse.costCash > 0)
			{
				// Any cash cost makes this a cash offer, and otherwise the price is in premium
				// currency; the chosen label is passed to analytics as the offer reference.
				offerReference = "cash";
				CostIcon.spriteName = Helpers.IconCashSpriteName;
			}
			else
			{   //premiumCurrency
				offerReference = "premium";
				CostIcon.spriteName = Helpers.IconHorseshoesSpriteName;
			}

			// Rounds three quarters of the price up, e.g. 1001 gives 750.75 and then 751, which
			// matches the fixed 25 percent tag.
			_discountAmount = Mathf.CeilToInt(_myPremiumHorse.PrimaryCurrencyAmount * 0.75f);

			CostLabel.text = _discountAmount.ToString("#,0");
			DiscountTagLabel.text = iLoc.T("percentOff", new iLocHash(new string[] { "percent", "25" }));
		}



		Message.text = iLoc.T("promptForHorseTrade");

		// track event for monetization.  This would be an "offer" event.
		TTAnalyticsManager.Instance.TrackOfferPopup("OneTimeHorseOfferScreen", "horse_trade", _myPremiumHorse.id, offerReference, CostLabel.text);
	}

	public void ExitScreen()
	{
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		InGameFlowManager.Instance.Finish();
	}

	int _discountAmount = 99999;	// not discounted, but it shows up for retail items...

	// This button show an alert.  Resulting animations continue into switching on either a purchase or a declination.
	public void SwitchHorses()
	{
		if (_showIapOffer)
		{
			TTStoreItem ttStoreItem = TTStoreItemManager.Instance.GetTTStoreItemByItemId(_myPremiumHorse.tradeSku);
			if (ttStoreItem != null)
			{
				// Purchase success is not handled here; it arrives later through
				// OnPurchaseFinished.
				ResourceManager.Instance.ConfirmPurchase(ttStoreItem);
			}
		}

		if (!_showIapOffer)
		{
			// The balance check calls OnCheckSuccessPremium only on success, and that method
			// deducts the discounted amount.
			ResourceManager.Instance.DoBalanceCheckWithCallbacks(_myPremiumHorse.PrimaryCurrency, _discountAmount, iLoc.T(_myPremiumHorse.id).ToUpper(), OnCheckSuccessPremium);
		}
	}



	void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		// A failed purchase does nothing, so the offer stays on screen.
		if (wasSuccess)
		{
			OnCheckSuccessIap();
		}
	}


	void OnCheckSuccessIap()
	{
		FinalizeHorseSelection();
	}

	void OnCheckSuccessPremium()
	{
		ResourceManager.Instance.DeductCurrency(_myPremiumHorse.PrimaryCurrency, _discountAmount, "horse_trade", _myPremiumHorse.id);
		FinalizeHorseSelection();
	}

	private void FinalizeHorseSelection()
	{
		AudioManager.instance.PlayDingNeigh();

		UserHorseManager.SwitchActiveHorseSkin(_myPremiumHorse.id, "hybrid", true);


		// The screen switch runs inside the fade-out callback, so the horse-trade screen is
		// created while the view is dark and then fades in over 2 s.
		TTCameraFade.DoFadeOut(1.0f, () =>
		{
			TTCameraFade.DoFadeIn(2.0f);
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSETRADE);
		});

	}
}
