using UnityEngine;

/// <summary>
/// Celebrates a won premier or championship race; continue leaves the race for the map.
/// </summary>
public class MajorWinScreenScript : MonoBehaviour
{
	void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		InGameFlowManager.Instance.Finish(string.Empty);
	}
}
