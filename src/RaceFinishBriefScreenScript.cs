using UnityEngine;

/// <summary>
/// The brief result as the horses pull up: the user's place; continue goes on to the full results.
/// </summary>
public class RaceFinishBriefScreenScript : MonoBehaviour
{
	public UILabel PlaceLabel;

	void Start()
	{
		Horse horse = HorseManager.Instance.GetUserHorseController().GetHorse();
		PlaceLabel.text = iLoc.T((LocalizationKey)"lblFinishPlace", new iLocHash("place", horse.finishPos.ToString()));
	}

	void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.PostRace);
	}
}
