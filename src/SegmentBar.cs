using UnityEngine;

/// <summary>
/// A meter of segments, each lit or not (the mystery box crown meter). Segments holds each
/// segment's lit part in fill order.
/// </summary>
public class SegmentBar : MonoBehaviour
{
	public GameObject[] Segments;

	private int _nextInactive;

	/// <summary>
	/// Lights the first count segments; with animate, the newly lit ones punch.
	/// </summary>
	public void SetActiveSegments(int count, bool animate)
	{
		for (int i = 0; i < Segments.Length; i++)
		{
			bool wasLit = Segments[i].activeSelf;
			Segments[i].SetActive(i < count);
			if (animate && !wasLit && i < count)
			{
				Segments[i].PunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f);
			}
		}

		_nextInactive = count;
	}

	/// <summary>
	/// Each call hands out the next unlit segment, so several crowns flying in at once each get their
	/// own. Past the end the last segment is given again.
	/// </summary>
	public Transform GetNextInactiveSegment()
	{
		return Segments[Mathf.Min(_nextInactive++, Segments.Length - 1)].transform;
	}
}
