using UnityEngine;
using System.Collections;

/// <summary>
/// A CPU horse's plan for full-length races: it saves its stamina, then whips a few times once it has
/// run far enough of the race.
/// </summary>
public class SlingshotAI : MonoBehaviour
{
	public void Activate()
	{
		StartCoroutine(DoSlingshot(GetComponent<HorseController>(), Random.Range(0.6f, 0.9f)));
	}

	IEnumerator DoSlingshot(HorseController controller, float startAtPart)
	{
		LaneData lane = LaneManager.Instance.LaneDataList[controller.laneNumber - 1];
		while (lane.GetCurHorseDistance() < startAtPart * FinishLine.Instance.GetFinishDistance(lane))
		{
			yield return null;
		}

		int whips = Random.Range(1, 4);
		for (int i = 0; i < whips; i++)
		{
			controller.HorseWhip();
			yield return new WaitForSeconds(Random.Range(1f, 2.5f));
		}
	}
}
