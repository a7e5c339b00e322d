/*
 * Shows a finished tourney's award rows for the global, region and league tiers. Awake records
 * each row's laid-out x, parks the rows off-screen and hides everything. SetData parses each
 * award's JSON metadata and routes it by type to one of the rows. It then slides all three rows
 * back into place with staggered tweens. A null or empty award list leaves the whole container
 * hidden.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using TTWebServices.Awards;
using TTWebServices.Leaderboard;

/// <summary>
/// this class manages the awards  grid of a completed tourney.  it creates and populates the award rows.
/// </summary>
public class LeaderboardResultRows : MonoBehaviour
{
	/// <summary>
	/// overall leaderboard results container
	/// </summary>
	public GameObject LeaderboardResultsContainer;

	[Header("Global")]
	public GameObject GlobalRow;
	public UILabel PlaceGlobal;
	public UILabel RewardGlobal;
	public UISprite IconGlobal;

	[Header("Region")]
	public GameObject RegionRow;
	public UILabel PlaceRegion;
	public UILabel RewardRegion;
	public UISprite IconRegion;

	[Header("League")]
	public GameObject LeagueRow;
	public UILabel PlaceLeague;
	public UILabel RewardLeague;
	public UISprite IconLeague;

	/// <summary>
	/// initialization - here we set aside the target x position of each row, and tween them into the off screen position for animation purposes. 
	/// </summary>
	private float targetGlobalX;
	private float targetRegionX;
	private float targetLeagueX;

	private void Awake()
	{
		// The x positions set in the scene are saved before the rows are moved to -3000, so
		// SetData can tween them back to those exact spots.
		targetGlobalX = GlobalRow.transform.localPosition.x;
		targetRegionX = RegionRow.transform.localPosition.x;
		targetLeagueX = LeagueRow.transform.localPosition.x;

		GlobalRow.transform.SetLocalPosX(-3000);
		RegionRow.transform.SetLocalPosX(-3000);
		LeagueRow.transform.SetLocalPosX(-3000);

		GlobalRow.SetActive(false);
		RegionRow.SetActive(false);
		LeagueRow.SetActive(false);
		LeaderboardResultsContainer.SetActive(false);
	}

	/// <summary>
	/// Populates the result row from the given result.
	/// </summary>
	/// <param name="awardList">The award list from a LeaderboardResult.</param>
	public void SetData(List<Award> awardList)
	{
		if (awardList != null && awardList.Count > 0)
		{
			foreach (Award award in awardList)
			{
				// A bad metadata string or missing type is logged and skipped, so the remaining
				// awards still populate their rows.
				try
				{
					AwardMetadata awardData = JsonConvert.DeserializeObject<AwardMetadata>(award.metadata);

					PopulateRow(award, awardData);

				}
				catch (Exception ex)
				{
					Logger.Exception(ex);
				}


			}

			// All three rows are revealed whether or not an award matched them. A row with no
			// matching award keeps its existing label and icon content.
			GlobalRow.SetActive(true);
			RegionRow.SetActive(true);
			LeagueRow.SetActive(true);
			// Each slide lasts 0.4 s, and the starts are staggered at 0.33, 0.66 and 1 s, so the
			// league row finishes at 1.4 s.
			GlobalRow.transform.DOLocalMoveX(targetGlobalX, 0.4f).SetDelay(0.33f);
			RegionRow.transform.DOLocalMoveX(targetRegionX, 0.4f).SetDelay(0.66f);
			LeagueRow.transform.DOLocalMoveX(targetLeagueX, 0.4f).SetDelay(1);
			LeaderboardResultsContainer.SetActive(true);
		}
	}

	private void PopulateRow(Award award, AwardMetadata awardData)
	{
		// Type matching ignores case: "shard" fills the global row, "region" the region row and
		// "cohort" the league row. Any other type changes nothing.
		switch (awardData.type.ToLower())
		{
			case "shard":
				// The place number is appended to form the localization key; for example, place 3
				// looks up "place3".
				PlaceGlobal.text = ("place" + awardData.place).ToLoc();
				RewardGlobal.text = GetRewardAmount(award);
				IconGlobal.spriteName = GetSpriteNameFromAward(award);
				break;
			case "region":
				PlaceRegion.text = ("place" + awardData.place).ToLoc();
				RewardRegion.text = GetRewardAmount(award);
				IconRegion.spriteName = GetSpriteNameFromAward(award);
				break;
			case "cohort":
				PlaceLeague.text = ("place" + awardData.place).ToLoc();
				RewardLeague.text = GetRewardAmount(award);
				IconLeague.spriteName = GetSpriteNameFromAward(award);
				break;
		}

		Logger.Info("REORDER / REPOSITION THE ROWS NOW", "cyan");
	}

	private string GetRewardAmount(Award award)
	{
		string result = string.Empty;

		// Cash wins over premium when both are positive. For example, {cash: 0, premium: 50}
		// yields "50", and if neither is positive the text is empty.
		if (award.awards.ContainsKey("cash") && award.awards["cash"] > 0)
		{
			result = award.awards["cash"].ToString("#,0");
		}
		else if (award.awards.ContainsKey("premium") && award.awards["premium"] > 0)
		{
			result = award.awards["premium"].ToString("#,0");
		}

		return result;
	}

	private string GetSpriteNameFromAward(Award award)
	{
		string result = string.Empty;

		// This uses the same cash-first order as GetRewardAmount, so the icon always matches the
		// amount shown beside it.
		if (award.awards.ContainsKey("cash") && award.awards["cash"] > 0)
		{
			result = Helpers.IconCashSpriteName;
		}
		else if (award.awards.ContainsKey("premium") && award.awards["premium"] > 0)
		{
			result = Helpers.IconHorseshoesSpriteName;
		}

		return result;
	}


}
