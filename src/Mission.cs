/// <summary>
/// One race of a region's mission table (a '~' row of the mission data), plus what the current
/// race adds to it: the wager, the tokens picked up and the result.
/// </summary>
public class Mission
{
	public int region;
	public string type;
	public int idx;
	public string objective;
	public uint reward;
	public int energycost;
	public float req_attr1;
	public float req_attr2;
	public float req_attr3;
	public float req_attr4;
	public float req_attr5;
	public RaceType.RaceLength length;
	public RaceType.RaceWeather weather;
	public RaceType.Surface surface;
	public RaceType.Direction direction;
	public CollectibleType currency;
	public bool lockedreqs;

	public Wager wager;
	public int bonusTokensEarned;
	public bool isCompleted;
	public int userFinishPos;

	/// <summary>
	/// What a won wager pays: its win amount, or 0 without a wager.
	/// </summary>
	public uint GetWagerWinnings()
	{
		return wager != null ? wager.WinAmount : 0u;
	}

	public bool IsReverse()
	{
		return direction == RaceType.Direction.REVERSE;
	}
}
