/// <summary>
/// The kinds a race comes in, the bonus parts of its winnings, and the mission types of the data.
/// </summary>
public class RaceType
{
	public enum RaceLength { SPRINT, FULL }
	public enum RaceWeather { CLEAR, SUNSET, RAINY }
	public enum Surface { DIRT, GRASS }
	public enum Direction { NORMAL, REVERSE }

	public class RaceBonus
	{
		public int Fame;
		public int Start;
		public int Odds;
		public int Finish;
		public uint Wager;

		/// <summary>
		/// The bonus parts only: the wager winnings are paid when the mission completes.
		/// </summary>
		public int GetTotal()
		{
			return Fame + Start + Odds + Finish;
		}
	}

	static readonly string[] Types = { "ftue", "circuit", "major", "onlinestakes", "championship", "training", "seasonal" };

	public static bool IsStringRaceType(string type)
	{
		return System.Array.IndexOf(Types, type) >= 0;
	}
}
