using System;
using System.Collections.Generic;
using TTWebServices;

/// <summary>
/// Reports the player's score and name to the game server's leaderboards. The server answers with the
/// live boards the score went to and the boards of the period before, each by kind; the live ones are
/// kept for the leaderboard screen.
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
		public List<Entry> entries;
	}

	public class Entry
	{
		public int rank;
		public string userId;
		public string nickName;
		public long score;
	}

	public static Dictionary<LeaderboardType, Leaderboard> LiveLeaderboards;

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
		TTWebApi.Call(GameServer.Url + "/leaderboard/score", new { userId = AWSManager.Instance.GetCognitoId(), nickName = UserDataManager.Instance.userData.nickName, score = score },
			(ReportScoreResponse response) =>
			{
				LiveLeaderboards = response.live;
				onSuccess(response.live, response.previous);
			},
			() => onFail(score));
	}
}
