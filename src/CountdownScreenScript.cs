using System.Collections;
using UnityEngine;

/// <summary>
/// Counts the horses in the gate down from three, then starts the race.
/// </summary>
public class CountdownScreenScript : MonoBehaviour
{
	public UILabel CountLabel;

	IEnumerator Start()
	{
		Helpers.instance._raceStartResult = Helpers.RaceStartResult.NONE;
		for (int i = 3; i > 0; i--)
		{
			CountLabel.text = i.ToString();
			AudioManager.instance.PlayTickSound();
			yield return new WaitForSeconds(1f);
		}
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Race);
	}
}
