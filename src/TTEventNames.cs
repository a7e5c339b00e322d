/// <summary>
/// Race outcomes; TrackRaceEvent lowercases each into event names like race.win.
/// </summary>
public static class TTEventNames
{
	public enum RaceAction
	{
		Win,
		Lose,
		Restart,
		Quit
	}
}
