using UnityEngine;

/// <summary>
/// One premium breed in the hybrid customisation grid. Selecting it (a tap, through the button's
/// message, or SetInitialSelection) raises OnHorseSelected with the breed and whether it is
/// unlocked.
/// </summary>
public class SelectPremiumBreedComponent : MonoBehaviour
{
	public delegate void HorseSelectedHandler(PremiumHorse horse, bool isUnlocked);
	public static event HorseSelectedHandler OnHorseSelected;

	public UISprite BreedSprite;
	public GameObject LockIcon;

	PremiumHorse _premiumHorse;

	public void SetData(PremiumHorse premiumHorse)
	{
		_premiumHorse = premiumHorse;
		// The breed id is also its sprite name.
		BreedSprite.spriteName = premiumHorse.id;
		LockIcon.SetActive(!premiumHorse.isUnlocked);
	}

	public string GetPremiumHorseID()
	{
		return _premiumHorse.id;
	}

	public void OnBreedSelected()
	{
		if (OnHorseSelected != null)
		{
			OnHorseSelected(_premiumHorse, _premiumHorse.isUnlocked);
		}
	}
}
