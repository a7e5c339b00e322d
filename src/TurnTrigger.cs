using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The start or end of a turn across the track. Each fixed step it checks every lane's horse: one that
/// has come past this point since the last step leans into or out of the turn and tells the broadcast
/// cameras.
/// </summary>
public class TurnTrigger : MonoBehaviour
{
	public bool IsTurnStart;
	public bool IsFinalTurn;

	private int[] _passes;

	void FixedUpdate()
	{
		List<LaneData> lanes = LaneManager.Instance.LaneDataList;
		if (_passes == null)
		{
			_passes = new int[lanes.Count];
		}

		for (int i = 0; i < lanes.Count; i++)
		{
			LaneData lane = lanes[i];
			if (lane.CurHorseInLane == null)
			{
				continue;
			}
			float past = lane.GetCurHorseDistance() - lane.GetLapDistanceAt(transform.position);
			int passes = past < 0 ? 0 : Mathf.FloorToInt(past / lane.LapLength) + 1;
			if (passes > _passes[i])
			{
				_passes[i] = passes;
				lane.CurHorseInLane.GetComponentInParent<HorseController>().SetHorseLeaning(IsTurnStart, IsFinalTurn);
				InGameCameraManager.Instance.OnTurnCollisions(IsTurnStart, IsFinalTurn);
			}
		}
	}
}
