using UnityEngine;

/// <summary>
/// The hub: opens the map, the stable and the free horseshoes screen, and shows the leaderboard awards
/// won since the last visit.
/// </summary>
public class MainMenuScreenScript : MonoBehaviour
{
	void Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(true, BackgroundManager.Backgrounds.NORMAL);
		TTWebServices.Awards.Service.ShowPendingAwards();
	}

	void OnMapClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAP, ScreenTweens.TWEEN_LEFT);
	}

	void OnStableClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MYSTABLE, ScreenTweens.TWEEN_LEFT);
	}

	void OnFreeHorseshoesClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ShowFreeHorseshoesScreen();
	}
}
