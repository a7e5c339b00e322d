using UnityEngine;

/// <summary>
/// Tallies the results of debug races (Helpers.IS_DEBUG_RACE) so race balance can be read off the log.
/// </summary>
public static class DebugRaceSimManager
{
	private static int _races;
	private static int _wins;

	public static bool IsEnabled()
	{
		return Helpers.instance.IS_DEBUG_RACE;
	}

	public static void ReportRaceResult(bool didWin, OmniataDictionary raceData)
	{
		_races++;
		if (didWin)
		{
			_wins++;
		}

		string line = "Debug race " + _races + ": " + (didWin ? "win" : "loss") + ", " + _wins + " wins so far";
		foreach (var pair in raceData.Dictionary)
		{
			line += "; " + pair.Key + "=" + pair.Value;
		}
		Debug.Log(line);
	}
}
