using UnityEngine;

/// <summary>
/// The map of the current tier: a button for each race type with a race left (the first races while
/// the tutorial runs), and online stakes where the tier has them. A pick pays the race's energy, makes it the active mission and loads the race.
/// </summary>
public class MapScreenScript : MonoBehaviour
{
	public UILabel RegionLabel;
	public GameObject FTUEButton;
	public GameObject CircuitButton;
	public GameObject MajorButton;
	public GameObject ChampionshipButton;
	public GameObject OnlineStakesButton;
	public MapMajorCity MajorCity;

	void Start()
	{
		// Back from the map leads to the main menu, also when the map came after a race's loading screen.
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		RegionDataManager regions = RegionDataManager.Instance;
		bool inFtue = !FTUEManager.Instance.IsFtueDone();
		RegionLabel.text = iLoc.T((LocalizationKey)"TIER") + " " + regions.CUR_REGION;
		SetButton(FTUEButton, "ftue", inFtue);
		SetButton(CircuitButton, "circuit", !inFtue && !regions.IsEventTypeComplete("circuit"));
		SetButton(MajorButton, "major", !inFtue && !regions.IsEventTypeComplete("major"));
		SetButton(ChampionshipButton, "championship", !inFtue && regions.IsChampionshipUnlockedInRegion() && !regions.IsEventTypeComplete("championship"));
		SetButton(OnlineStakesButton, "onlinestakes", !inFtue && regions.GetRegionDataForTier(regions.CUR_REGION).OnlineStakesRaces.Count > 0);
		MajorCity.SetIcon(regions.IsEventTypeComplete("major") ? MapMajorCity.CityIconTypes.COMPLETE : MapMajorCity.CityIconTypes.CURRENT);
		ShowRegionProgressPopup(regions);
	}

	/// <summary>
	/// Tells the player once what the tier's progress opened, one popup a visit: the tier defeated, its championship
	/// unlocked, or, after a race, the next tier's horse to breed.
	/// </summary>
	void ShowRegionProgressPopup(RegionDataManager regions)
	{
		string message;
		if (regions.IsRegionDefeated() && !regions.HasSeenRegionDefeatedPopup())
		{
			regions.IsPreviousRegionDefeated(regions.CUR_REGION + 1, out message);
			regions.SetHasSeenRegionDefeatedPopup();
			ScreenManager.Instance.CreatePopup(iLoc.T(iLocString.tutRegionDefeatedTitle), message, false, new PopupButton(LocalizationKey.OKAY));
		}
		else if (regions.IsChampionshipUnlockedInRegion() && !regions.HasSeenChampionshipUnlockedPopup())
		{
			regions.SetHasSeenChampionshipUnlockedPopup();
			ScreenManager.Instance.CreatePopup(iLoc.T((LocalizationKey)"championship"), iLoc.T((LocalizationKey)"popupChampionshipUnlocked"), false, new PopupButton(LocalizationKey.OKAY));
		}
		else if (Helpers.instance.ALLOW_BREEDING_PROMPTS && UserHorseManager.IsBreedingAvailable() && !regions.HasSeenBreedingPopupInRegion())
		{
			regions.SetHasSeenRegionBreedingPopup();
			ScreenManager.Instance.CreatePopup(iLoc.T((LocalizationKey)"lblBreeding"), iLoc.T((LocalizationKey)"popupBreedingAvailable"), false, new PopupButton(LocalizationKey.OKAY));
		}
	}

	void SetButton(GameObject button, string type, bool show)
	{
		button.SetActive(show);
		button.transform.FindChild("Label").GetComponent<UILabel>().text = Helpers.instance.GetRaceNameFromType(type);
		button.transform.FindChild("Progress").GetComponent<UILabel>().text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(type);
	}

	void OnFTUEClicked()
	{
		StartMission(RegionDataManager.Instance.GetCurFTUEMission());
	}

	void OnCircuitClicked()
	{
		StartMission(RegionDataManager.Instance.GetCurAmateurMission());
	}

	void OnMajorClicked()
	{
		if (!RegionDataManager.Instance.IsEventTypeComplete("major"))
		{
			StartMission(RegionDataManager.Instance.GetCurMajorMission());
		}
	}

	void OnChampionshipClicked()
	{
		StartMission(RegionDataManager.Instance.GetCurChampionshipMission());
	}

	void OnOnlineStakesClicked()
	{
		StartMission(RegionDataManager.Instance.GetCurTrainingMission());
	}

	public static void StartMission(Mission mission)
	{
		AudioManager.instance.PlayButtonSound();
		if (UserDataManager.Instance.userData.energy < mission.energycost)
		{
			ScreenManager.Instance.ShowTargetedEnergyOfferScreen();
			return;
		}
		UserDataManager.Instance._activeMission = mission;
		ResourceManager.Instance.DeductEnergy(mission.energycost, "race", UserDataManager.Instance.GetAnalyticsCodeForActiveMission());
		PhotoFinish.Storage.PersistentData.SetDirty();
		Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING);
	}
}
