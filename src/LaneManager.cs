using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the track's lanes, its LaneData children in lane order (lane numbers start at 1).
/// </summary>
public class LaneManager : MonoBehaviour
{
	public static LaneManager Instance;

	[HideInInspector]
	public List<LaneData> LaneDataList;

	void Awake()
	{
		Instance = this;
		LaneDataList = new List<LaneData>(GetComponentsInChildren<LaneData>(true));
	}

	public Transform[] GetLaneTransformsFromLaneNumber(int laneNumber)
	{
		return LaneDataList[laneNumber - 1].Waypoints;
	}

	public void SetHorseToLaneNumber(int laneNumber, Transform horse)
	{
		LaneDataList[laneNumber - 1].CurHorseInLane = horse;
	}
}
