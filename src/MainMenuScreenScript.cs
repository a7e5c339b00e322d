using System.Collections;
using UnityEngine;

/// <summary>
/// The hub: opens the map, the race season, the stable, horse select, the free horseshoes screen and the settings,
/// and shows the leaderboard awards won since the last visit.
/// </summary>
public class MainMenuScreenScript : MonoBehaviour
{
	IEnumerator Start()
	{
		ScreenManager.Instance.SetBackgroundVisibility(true, BackgroundManager.Backgrounds.NORMAL);
		// The hub has no way back.
		HUDScript.Instance.DisableBackButton();
		TTWebServices.Awards.Service.ShowPendingAwards();
		// A foal in the barn shows its poppit, the way into its training, once the barn has started.
		yield return null;
		if (FoalManager.Instance != null)
			FoalManager.Instance.ShowFoalPoppitIfExists();
		if (RegionDataManager.Instance.TIER_BEFORE_SEASON > 0)
			RegionDataManager.Instance.ChangeCurRegion(RegionDataManager.Instance.TIER_BEFORE_SEASON);
		RegionDataManager.Instance.TIER_BEFORE_SEASON = 0;
	}

	void OnDestroy()
	{
		if (FoalManager.Instance != null)
			FoalManager.Instance.HideFoalPoppit();
	}

	void OnMapClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAP, ScreenTweens.TWEEN_LEFT);
	}

	void OnRaceSeasonClicked()
	{
		AudioManager.instance.PlayButtonSound();
		// The season races its own region's horse: before the season begins, the race-season horse select
		// offers that region's horses and stores the pick there.
		RegionDataManager.Instance.TIER_BEFORE_SEASON = RegionDataManager.Instance.CUR_REGION;
		RegionDataManager.Instance.ChangeCurRegion(RegionDataManager.Instance.SPECIAL_REGIONS[0]);
		if (TimedSeasonManager.GetSeasonStatus() == TimedSeasonManager.Status.NOT_STARTED)
			ScreenManager.Instance.ShowHorseBreedingScreen(true);
		else
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LIVE_EVENT, ScreenTweens.TWEEN_LEFT);
	}

	void OnStableClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MYSTABLE, ScreenTweens.TWEEN_LEFT);
	}

	void OnHorsesClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSESELECT, ScreenTweens.TWEEN_LEFT);
	}

	void OnFreeHorseshoesClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ShowFreeHorseshoesScreen();
	}

	void OnSettingsClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_SETTINGS, ScreenTweens.TWEEN_LEFT);
	}
}
