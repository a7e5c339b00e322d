using System;

/// <summary>
/// One foal training activity of the training data, and where it stands. At most one activity is
/// under way (InProgress, then Complete until its rewards are claimed); meanwhile the others are
/// Locked.
/// </summary>
public class TrainingActivity
{
	public enum State { Waiting, Locked, InProgress, Complete }

	public string TrainingId;
	public string TrainingLocTitle;
	public int TrainingTimeSecs;
	/// <summary>
	/// Points added to the foal's attr1..attr4 (speed, acceleration, stamina, finish) when claimed.
	/// </summary>
	public float[] TrainingRewards;
	public State TrainingState = State.Waiting;
	/// <summary>
	/// Set while the activity is under way.
	/// </summary>
	public TTDateTime CompletionDate;

	public int TrainingRewardTotal
	{
		get { return (int)(TrainingRewards[0] + TrainingRewards[1] + TrainingRewards[2] + TrainingRewards[3]); }
	}

	/// <summary>
	/// The whole training time until the activity is begun.
	/// </summary>
	public TimeSpan TimeUntilCompletion
	{
		get { return CompletionDate == null ? TimeSpan.FromSeconds(TrainingTimeSecs) : CompletionDate - TTDateTime.Now; }
	}
}
