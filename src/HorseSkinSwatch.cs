/*
 * One swatch in the skin picker. SetData shows a premium horse's sprite, localized name, lock
 * state and price, and marks the swatch equipped when its id matches the active horse's color. A
 * click raises the static OnSkinSelected event, which HorseSkinSwatchPanel subscribes to in order
 * to preview the chosen skin.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class HorseSkinSwatch : MonoBehaviour 
{
	public delegate void SkinSelected(PremiumHorse premiumHorse);
	public static event SkinSelected OnSkinSelected;

	public static void RaiseSkinSelected(PremiumHorse premiumHorse)
	{
		OnSkinSelected(premiumHorse);	
	}

	public UILabel Name;
	public UISprite HorseTexture;
	public GameObject LockedStatus;
	public UILabel CostLabel;
	public UISprite CostSprite;
	public GameObject CostButton;
	public GameObject Equipped;
	private PremiumHorse _premiumHorse;

	public void SetPremiumHorse(PremiumHorse ph)
	{
		this._premiumHorse = ph;
	}

	public PremiumHorse GetPremiumHorse()
	{
		return this._premiumHorse;
	}
	
	public void SetData(PremiumHorse premiumHorse) 
	{
		Equipped.SetActive(false);
		this._premiumHorse = premiumHorse;
		HorseTexture.spriteName = premiumHorse.id;
		Name.text = iLoc.T(premiumHorse.id).ToUpper();
		LockedStatus.gameObject.SetActive(!premiumHorse.isUnlocked);
		CostButton.SetActive(premiumHorse.isUnlocked);

		// The price is shown in cash when costCash is above zero; otherwise the premium cost is
		// shown with the horseshoes icon.
		if(premiumHorse.costCash > 0)
		{
			CostLabel.text = premiumHorse.costCash.ToString("#,0");
			CostSprite.spriteName = Helpers.IconCashSpriteName;
		}
		else
		{
			CostLabel.text = premiumHorse.costPremium.ToString("#,0");
			CostSprite.spriteName = Helpers.IconHorseshoesSpriteName;
		}

		// This runs last so that SetIsEquipped can hide the cost button that was shown above.
		if(premiumHorse.id == UserHorseManager.GetActiveHorse().horsecolor)
		{
			SetIsEquipped();
		}
	}

	private void OnBreedingPatternClicked()
	{
		HorseSkinSwatch.RaiseSkinSelected(this._premiumHorse);
	}

	public void SetIsEquipped()
	{
		Equipped.SetActive(true);
		CostButton.SetActive(false);
	}
}
