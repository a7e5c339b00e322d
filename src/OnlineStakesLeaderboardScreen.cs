using UnityEngine;

/// <summary>
/// The online stakes leaderboard after a race: a row per player of the board the last score report
/// returned, the player's own row marked; continue and back go to the main menu.
/// </summary>
public class OnlineStakesLeaderboardScreen : TTScreenBase
{
	public LeaderboardRow RowTemplate;
	public Color32 RegionColor = new Color32(255, 200, 0, 255);

	void Start()
	{
		// Back leads to the main menu, as continue does, not to the race's loading screen before this one.
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		LeaderboardInterface.Leaderboard board;
		if (LeaderboardInterface.LiveLeaderboards == null || !LeaderboardInterface.LiveLeaderboards.TryGetValue(LeaderboardInterface.LeaderboardType.Shard, out board))
		{
			return;
		}
		foreach (LeaderboardInterface.Entry entry in board.entries)
		{
			GameObject rowObj = (GameObject)Instantiate(RowTemplate.gameObject, RowTemplate.transform.parent);
			rowObj.name = "Row" + entry.rank;
			rowObj.SetActive(true);
			LeaderboardRow row = rowObj.GetComponent<LeaderboardRow>();
			row.SetData(entry.rank, entry.nickName, -1, entry.score);
			if (entry.userId == AWSManager.Instance.GetCognitoId())
			{
				row.SetIsYou(RegionColor);
			}
		}
	}

	void OnContinueClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.TWEEN_LEFT);
	}
}
