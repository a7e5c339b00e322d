using UnityEngine;

/// <summary>
/// Celebrates a won premier, championship or season milestone race; continue leaves the race for
/// the map, after a season milestone through the golden tack it unlocked.
/// </summary>
public class MajorWinScreenScript : MonoBehaviour
{
	void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		// PopupItemUnlocked finishes the race when it closes.
		if (UserDataManager.Instance._activeMission.type == "seasonal")
			ScreenManager.Instance.ShowUnlockedItemPopup();
		else
			InGameFlowManager.Instance.Finish(string.Empty);
	}
}
