using UnityEngine;

/// <summary>
/// The finish across the track. Each fixed step it asks every lane how far its horse still has to go;
/// a running horse that gets there is done, and the first one ends the race (of those that get there in
/// one step, the one furthest past the line): results, the mission when the user's horse won, then the
/// photo finish and the race end.
/// </summary>
public class FinishLine : MonoBehaviour
{
	public static FinishLine Instance;

	public delegate void FinishLineHandler(Horse winner);
	public static event FinishLineHandler OnFinishLineCrossed;

	/// <summary>
	/// Game seconds the flow stays in PhotoFinish: the slow motion, then the horses run on a moment.
	/// </summary>
	private const float PHOTO_FINISH_HOLD = 1.5f;

	private bool _isActive;
	private bool _hasWinner;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Sprint races end the first time the horses reach the line.
	/// </summary>
	public void Activate()
	{
		_isActive = true;
	}

	/// <summary>
	/// Full races run past the line once and end on it a lap later.
	/// </summary>
	public void Deactivate()
	{
		_isActive = false;
	}

	public float GetFinishDistance(LaneData lane)
	{
		float lapDistance = lane.GetLapDistanceAt(transform.position);
		return _isActive ? lapDistance : lapDistance + lane.LapLength;
	}

	void FixedUpdate()
	{
		if (!_hasWinner && InGameFlowManager.Instance.GetState() != InGameFlowManager.FlowState.Race)
		{
			return;
		}

		HorseController first = null;
		float firstDistance = 0f;
		foreach (LaneData lane in LaneManager.Instance.LaneDataList)
		{
			if (lane.CurHorseInLane == null)
			{
				continue;
			}
			HorseController controller = lane.CurHorseInLane.GetComponentInParent<HorseController>();
			float distance = lane.GetDistanceToFinishFromCurHorse();
			// HorseDone turns the nose off, so each horse finishes once.
			if (controller.nose.enabled && distance <= 0)
			{
				controller.HorseDone();
				if (first == null || distance < firstDistance)
				{
					first = controller;
					firstDistance = distance;
				}
			}
		}
		if (first != null && !_hasWinner)
		{
			_hasWinner = true;
			EndRace(first.GetHorse());
		}
	}

	void EndRace(Horse winner)
	{
		if (OnFinishLineCrossed != null)
		{
			OnFinishLineCrossed(winner);
		}

		HorseManager.Instance.FinalizeRaceResults(winner);

		Mission mission = UserDataManager.Instance._activeMission;
		mission.isCompleted = HorseManager.Instance.GetUserHorseController().GetHorse() == winner;
		if (mission.isCompleted)
		{
			UserDataManager.Instance.CompleteActiveMission();
		}

		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.PhotoFinish);
		Invoke("EndPhotoFinish", PHOTO_FINISH_HOLD);
	}

	void EndPhotoFinish()
	{
		InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.RaceEnd);
	}
}
