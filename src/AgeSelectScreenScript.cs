using UnityEngine;

/// <summary>
/// Asks a new player's age, then moves on as the intro routes: players of 12 or under stay here,
/// a first-phase player goes to horse appearance, any other to the main menu.
/// </summary>
public class AgeSelectScreenScript : MonoBehaviour
{
	public UILabel AgeLabel;

	void Start()
	{
		HUDScript.Instance.DisableBackButton();
	}

	void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		int age;
		if (!int.TryParse(AgeLabel.text, out age))
		{
			return;
		}

		User user = UserDataManager.Instance.userData;
		user.age = age;
		PhotoFinish.Storage.PersistentData.SetDirty();
		if (user.age <= 12)
		{
			return;
		}
		if (user.ftuePhaseIndex == 0)
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.NONE);
		}
		else
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);
		}
	}
}
