using UnityEngine;
using System.Collections;

/// <summary>
/// A CPU horse's plan for full-length races: it saves its stamina, then whips a few times once it is
/// far enough round the lap.
/// </summary>
public class SlingshotAI : MonoBehaviour
{
	public void Activate()
	{
		StartCoroutine(DoSlingshot(GetComponent<HorseController>(), Random.Range(0.6f, 0.9f)));
	}

	IEnumerator DoSlingshot(HorseController controller, float startAtProgress)
	{
		while (controller.GetRaceProgress() < startAtProgress)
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
