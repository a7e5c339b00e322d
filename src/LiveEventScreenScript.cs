using UnityEngine;

/// <summary>
/// The race season: a category button for each of its three series of 25 races, done, current (with its progress)
/// or locked. The current one starts the season's next race while the season runs; the info button shows its tips.
/// </summary>
public class LiveEventScreenScript : MonoBehaviour
{
	public LiveEventCategoryButton[] CategoryButtons;

	void Start()
	{
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		int region = RegionDataManager.Instance.SPECIAL_REGIONS[0];
		int raceIdx = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("seasonal", region);
		for (int i = 0; i < CategoryButtons.Length; i++)
		{
			LiveEventCategoryButton button = CategoryButtons[i];
			button.TitleLabel.text = TimedSeasonManager.GetSeasonNameFromRaceIndex(i * 25 + 1);
			if (raceIdx > (i + 1) * 25)
			{
				button.SetComplete(true);
			}
			else if (raceIdx <= i * 25)
			{
				button.SetLocked(true);
			}
			else
			{
				button.SetLocked(false);
				button.SetProgress(RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress("seasonal", region));
				button.SetActiveEvent();
			}
		}
	}

	void OnCategoryClicked(GameObject buttonObj)
	{
		Mission mission = RegionDataManager.Instance.GetCurSeasonalMission(RegionDataManager.Instance.SPECIAL_REGIONS[0]);
		if (!buttonObj.GetComponent<LiveEventCategoryButton>().GetIsLocked() && mission != null && TimedSeasonManager.IsSeasonActive())
		{
			MapScreenScript.StartMission(mission);
		}
	}

	void OnInfoClicked()
	{
		ScreenManager.Instance.ShowLiveEventOverviewPopup();
	}
}
