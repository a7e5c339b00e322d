using UnityEngine;

/// <summary>
/// One lane: its waypoints (the child transforms, in running order round one lap from the gate) and the
/// horse running in it. Distances are measured along the lane from the first waypoint.
/// </summary>
public class LaneData : MonoBehaviour
{
	public Transform CurHorseInLane;

	[HideInInspector]
	public Transform[] Waypoints;
	[HideInInspector]
	public float LapLength;

	private float[] _distAtWaypoint;
	private int _lastWaypointIdx;
	private int _laps;

	void Awake()
	{
		int count = transform.childCount;
		Waypoints = new Transform[count];
		_distAtWaypoint = new float[count];
		for (int i = 0; i < count; i++)
		{
			Waypoints[i] = transform.GetChild(i);
			if (i > 0)
			{
				_distAtWaypoint[i] = _distAtWaypoint[i - 1] + Vector3.Distance(Waypoints[i - 1].position, Waypoints[i].position);
			}
		}
		LapLength = _distAtWaypoint[count - 1] + Vector3.Distance(Waypoints[count - 1].position, Waypoints[0].position);
	}

	void FixedUpdate()
	{
		// Keeps the lap count up to date even while nobody asks for the distance.
		if (CurHorseInLane != null)
		{
			GetCurHorseDistance();
		}
	}

	/// <summary>
	/// How far the horse has come along the lane, laps included; negative before it reaches the first
	/// waypoint. The horse's controller heads for one waypoint at a time and wraps back to the first.
	/// </summary>
	public float GetCurHorseDistance()
	{
		HorseController controller = CurHorseInLane.GetComponentInParent<HorseController>();
		int idx = Mathf.RoundToInt(controller.GetRaceProgress() * Waypoints.Length);
		if (idx < _lastWaypointIdx)
		{
			_laps++;
		}
		_lastWaypointIdx = idx;

		return _laps * LapLength + _distAtWaypoint[idx] - Vector3.Distance(CurHorseInLane.position, Waypoints[idx].position);
	}

	/// <summary>
	/// Where along one lap the lane passes closest to a point.
	/// </summary>
	public float GetLapDistanceAt(Vector3 point)
	{
		float closest = float.MaxValue;
		float lapDistance = 0f;
		for (int i = 0; i < Waypoints.Length; i++)
		{
			Vector3 a = Waypoints[i].position;
			Vector3 ab = Waypoints[(i + 1) % Waypoints.Length].position - a;
			float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude);
			float dist = Vector3.Distance(point, a + ab * t);
			if (dist < closest)
			{
				closest = dist;
				lapDistance = _distAtWaypoint[i] + ab.magnitude * t;
			}
		}
		return lapDistance;
	}

	public float GetDistanceToFinishFromCurHorse()
	{
		return FinishLine.Instance.GetFinishDistance(this) - GetCurHorseDistance();
	}
}
