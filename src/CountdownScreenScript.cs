using System.Collections;
using UnityEngine;

/// <summary>
/// Counts the horses in the gate down from three, then starts the race. The player's first tap makes
/// the start: the nearer the gates' opening, the better, and a tap more than 0.6 s early is no start.
/// The start multiplies the acceleration of the user's horse.
/// </summary>
public class CountdownScreenScript : MonoBehaviour
{
	public UILabel CountLabel;

	private float _goTime;
	private bool _tapped;

	IEnumerator Start()
	{
		Helpers.instance._raceStartResult = Helpers.RaceStartResult.NONE;
		_goTime = Time.time + 3f;
		for (int i = 3; i > 0; i--)
		{
			CountLabel.text = i.ToString();
			AudioManager.instance.PlayTickSound();
			yield return new WaitForSeconds(1f);
		}
		// The start is handed to the user's horse before the race spends the equipped items' uses; a later tap makes none.
		_tapped = true;
		HorseManager.Instance.GetUserHorseController().SetAccelerationMod(Tunables.START_ACCELERATION_MODS[(int)Helpers.instance._raceStartResult]);
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Race);
	}

	void OnStartTapped()
	{
		if (_tapped)
		{
			return;
		}
		_tapped = true;
		float early = _goTime - Time.time;
		if (early <= 0.15f)
		{
			Helpers.instance._raceStartResult = Helpers.RaceStartResult.PERFECT;
		}
		else if (early <= 0.3f)
		{
			Helpers.instance._raceStartResult = Helpers.RaceStartResult.GREAT;
		}
		else if (early <= 0.6f)
		{
			Helpers.instance._raceStartResult = Helpers.RaceStartResult.GOOD;
		}
	}
}
