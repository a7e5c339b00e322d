using System;
using System.Collections.Generic;
using UnityEngine;
using PhotoFinish.Storage;

/// <summary>
/// The foal's training activities. Beginning one locks the others until its rewards are claimed;
/// its completion date is saved, so it keeps running while the game is closed.
/// The activities come from GameData.GetTrainingActivityData(), one a line, '~'-separated:
/// id~title key~seconds~speed~acceleration~stamina~finish (the last four are the points it adds).
/// </summary>
public class FoalTrainingManager : MonoBehaviour, RecordWriter
{
	public static FoalTrainingManager Instance;

	public delegate void TrainingHandler(TrainingActivity activity);
	public static event TrainingHandler OnFoalTrainingFinished;
	public static event TrainingHandler OnFoalTrainingClaimed;

	List<TrainingActivity> _activities;
	/// <summary>
	/// The activity under way, or null.
	/// </summary>
	TrainingActivity _current;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Read from the game data on first use, so GameData must be initialized by then.
	/// </summary>
	List<TrainingActivity> Activities
	{
		get
		{
			if (_activities == null)
			{
				_activities = new List<TrainingActivity>();
				foreach (string line in GameData.GetTrainingActivityData().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] data = line.Trim().Split('~');
					_activities.Add(new TrainingActivity {
						TrainingId = data[0],
						TrainingLocTitle = data[1],
						TrainingTimeSecs = Helpers.IntFromString(data[2]),
						TrainingRewards = new[] { Helpers.FloatFromString(data[3]), Helpers.FloatFromString(data[4]), Helpers.FloatFromString(data[5]), Helpers.FloatFromString(data[6]) }
					});
				}
			}
			return _activities;
		}
	}

	void Update()
	{
		if (_current != null && _current.TrainingState == TrainingActivity.State.InProgress && _current.CompletionDate < TTDateTime.Now)
		{
			Finish(_current);
		}
	}

	public static TrainingActivity GetActivityFromId(string id)
	{
		return Instance.Activities.Find(activity => activity.TrainingId == id);
	}

	/// <summary>
	/// The activity under way, in progress or complete, or null.
	/// </summary>
	public static TrainingActivity GetInProgressTrainingActivity()
	{
		return Instance._current;
	}

	public static bool HasCompleteActivity()
	{
		return Instance._current != null && Instance._current.TrainingState == TrainingActivity.State.Complete;
	}

	public void BeginTrainingActivity(TrainingActivity activity)
	{
		SetCurrent(activity, TTDateTime.Now.AddSeconds(activity.TrainingTimeSecs));
		PersistentData.SetDirty();
	}

	/// <summary>
	/// Completes the activity now (a paid speedup), beginning it first if it was not.
	/// </summary>
	public void MarkActivityCompleted(TrainingActivity activity)
	{
		SetCurrent(activity, TTDateTime.Now);
		Finish(activity);
	}

	/// <summary>
	/// Adds the activity's points to the foal, up to its maximum in each attribute, and frees all
	/// activities.
	/// </summary>
	public void ClaimRewards(TrainingActivity activity)
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		foal.attr1 = Mathf.Min(foal.attr1 + activity.TrainingRewards[0], foal.maxAttr1);
		foal.attr2 = Mathf.Min(foal.attr2 + activity.TrainingRewards[1], foal.maxAttr2);
		foal.attr3 = Mathf.Min(foal.attr3 + activity.TrainingRewards[2], foal.maxAttr3);
		foal.attr4 = Mathf.Min(foal.attr4 + activity.TrainingRewards[3], foal.maxAttr4);
		UnlockAll();
		if (OnFoalTrainingClaimed != null)
		{
			OnFoalTrainingClaimed(activity);
		}
	}

	/// <summary>
	/// Finishes the whole foal: every attribute at its maximum and ready to become an adult now; the
	/// activity is then claimed.
	/// </summary>
	public void InstantFinish(TrainingActivity activity)
	{
		Horse foal = UserHorseManager.GetFoalIfExists();
		foal.attr1 = foal.maxAttr1;
		foal.attr2 = foal.maxAttr2;
		foal.attr3 = foal.maxAttr3;
		foal.attr4 = foal.maxAttr4;
		foal.adultDate = TTDateTime.Now;
		ClaimRewards(activity);
	}

	public void ReduceAdultTime(Horse foal, int seconds)
	{
		foal.adultDate = foal.adultDate.AddSeconds(-seconds);
	}

	/// <summary>
	/// Every activity waiting again, none under way.
	/// </summary>
	public void UnlockAll()
	{
		ClearActivities();
		PersistentData.SetDirty();
	}

	void ClearActivities()
	{
		foreach (TrainingActivity activity in Activities)
		{
			activity.TrainingState = TrainingActivity.State.Waiting;
			activity.CompletionDate = null;
		}
		_current = null;
	}

	void SetCurrent(TrainingActivity activity, TTDateTime completionDate)
	{
		foreach (TrainingActivity other in Activities)
		{
			other.TrainingState = TrainingActivity.State.Locked;
		}
		activity.TrainingState = TrainingActivity.State.InProgress;
		activity.CompletionDate = completionDate;
		_current = activity;
	}

	void Finish(TrainingActivity activity)
	{
		activity.TrainingState = TrainingActivity.State.Complete;
		PersistentData.SetDirty();
		if (OnFoalTrainingFinished != null)
		{
			OnFoalTrainingFinished(activity);
		}
	}

	#region Save Data
	public void WriteRecord(MainRecord record)
	{
		record.trainingManager = new TrainingManagerRecord();
		record.trainingManager.inProgressTraining = new Dictionary<string, TrainingActivityRecord>();
		if (_current != null)
		{
			record.trainingManager.inProgressTraining[_current.TrainingId] = new TrainingActivityRecord {
				completionDate = RecordUtils.Serialize(_current.CompletionDate),
				state = _current.TrainingState.ToString(),
				rewards = _current.TrainingRewards
			};
		}
	}

	/// <summary>
	/// A missing record keeps the current activities.
	/// </summary>
	public void ReadRecord(MainRecord record)
	{
		if (record.trainingManager == null)
			return;

		ClearActivities();
		foreach (KeyValuePair<string, TrainingActivityRecord> entry in record.trainingManager.inProgressTraining)
		{
			TrainingActivity activity = GetActivityFromId(entry.Key);
			SetCurrent(activity, RecordUtils.GetValueOrDefault(entry.Value.completionDate, TTDateTime.Now));
			activity.TrainingState = (TrainingActivity.State)Enum.Parse(typeof(TrainingActivity.State), entry.Value.state);
			activity.TrainingRewards = entry.Value.rewards;
		}
	}
	#endregion
}
