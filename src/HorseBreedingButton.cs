using UnityEngine;

/// <summary>
/// One offer on the breeding screen (standard, premium or hybrid): shows the offered horse's
/// price, and a tap raises OnHorseSelected with that horse.
/// </summary>
public class HorseBreedingButton : MonoBehaviour
{
	public delegate void HorseSelectedHandler(Horse horse);
	public static event HorseSelectedHandler OnHorseSelected;

	public UILabel CostLabel;
	public UISprite CostIcon;

	Horse _horse;

	public void InitializeWithHorse(Horse horse)
	{
		_horse = horse;
		CostLabel.text = horse.cost.ToString("#,0");
		CostIcon.spriteName = horse.costcurrency == "cash" ? Helpers.IconCashSpriteName : Helpers.IconHorseshoesSpriteName;
	}

	public void ShowButton()
	{
		gameObject.SetActive(true);
		UIUtils.PunchScale(gameObject);
	}

	public void HideButton()
	{
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		AudioManager.instance.PlayButtonSound();
		if (OnHorseSelected != null)
		{
			OnHorseSelected(_horse);
		}
	}
}
