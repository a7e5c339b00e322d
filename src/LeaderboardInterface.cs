using System;
using System.Collections.Generic;
using TTWebServices;

/// <summary>
/// Reports the player's score to the game server's leaderboards. The server answers with the live
/// boards the score went to and the boards of the period before, each by kind.
/// </summary>
public static class LeaderboardInterface
{
	public enum LeaderboardType
	{
		Shard,
		Region,
		Cohort
	}

	public class Leaderboard
	{
	}

	private class ReportScoreResponse
	{
		public Dictionary<LeaderboardType, Leaderboard> live;
		public Dictionary<LeaderboardType, Leaderboard> previous;
	}

	/// <summary>
	/// The callbacks come on the main thread; onFail gets the score back for a retry.
	/// </summary>
	public static void ReportScore(long score, Action<Dictionary<LeaderboardType, Leaderboard>, Dictionary<LeaderboardType, Leaderboard>> onSuccess, Action<long> onFail)
	{
		TTWebApi.Call(GameServer.Url + "/leaderboard/score", new { userId = AWSManager.Instance.GetCognitoId(), score = score },
			(ReportScoreResponse response) => onSuccess(response.live, response.previous),
			() => onFail(score));
	}
}
