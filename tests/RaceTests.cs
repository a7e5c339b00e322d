/*
 * Drives races end to end through the UI: the tutorial race, energy and the start countdown, the
 * HUD and whip, finishing order and pay-outs, map messages as a tier progresses, leaving from the
 * pause menu, losing and retrying, online stakes with their leaderboard, and the race season. The
 * helpers chain together. OpenMap boots a player past the tutorial to the map. StartRace picks a
 * race and returns once InGameFlowManager reports Race. RunToResults advances until that state
 * ends and taps through the brief results. FinishRace also reads the total. Tests steer the
 * outcome through the user horse's _physics_acceleration.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	const string Screens = "UI Root/Screens/";
	const string Hud = Screens + "GameplayHudScreen/";
	const string Results = Screens + "RaceFinishFullScreen/";
	/// <summary>
	/// The pause menu, the retry offer and map messages all open in this cloned popup.
	/// </summary>
	const string MapPopup = "UI Root/Popups/Popup(Clone)/Container/";

	/// <summary>A player past the first races goes from the main menu to the map of tier 1.</summary>
	static void OpenMap()
	{
		TestGame.BootPastTutorial();
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
	}

	/// <summary>Picks the race on the map and starts it from its intro; returns once the gates open.</summary>
	static void StartRace(string button, string intro = "RaceIntroScreen")
	{
		TestGame.Tap(Screens + "MapScreen/" + button);
		// Two seconds are given for the intro to open and three for the countdown, after which the
		// flow must already be in Race.
		Engine.Advance(2f);
		TestGame.Tap(Screens + intro + "/Container/StartButton");
		Engine.Advance(3f);
		Assert.Equal(InGameFlowManager.FlowState.Race, InGameFlowManager.Instance.GetState());
	}

	/// <summary>Runs the race to its full results.</summary>
	static void RunToResults()
	{
		while (InGameFlowManager.Instance.GetState() == InGameFlowManager.FlowState.Race) Engine.Advance(0.1f);
		Engine.Advance(5f);
		TestGame.Tap(Screens + "RaceFinishBriefScreen/ContinueButton");
		Engine.Advance(6f);
	}

	/// <summary>Runs the race to its results and returns their total.</summary>
	static uint FinishRace()
	{
		RunToResults();
		// The total is shown with thousands separators, which are removed before parsing, so
		// "1,250" reads as 1250.
		return uint.Parse(TestGame.Label(Results + "CashWinnings/Total").Replace(",", ""));
	}

	/// <summary>
	/// The controller is fetched on each use, so it follows the horses of whichever race is
	/// running.
	/// </summary>
	static HorseController User { get { return HorseManager.Instance.GetUserHorseController(); } }

	[Fact]
	public void ANewPlayersFirstRaceIsATutorialRaceForNoEnergyWithoutTheWhipThatPaysItsRewardAndAdvances()
	{
		TestGame.Boot();
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "30");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		TestGame.Tap(Screens + "HorseAppearanceScreen/Right/ContinueButton");
		TestGame.Tap(Screens + "ShareScreen/ExitButton");
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		// A new player's map offers only the first race: no circuit race and no popup.
		Assert.Null(Engine.FindPath(Screens + "MapScreen/CircuitButton"));
		Assert.Null(Engine.FindPath(MapPopup));
		StartRace("FirstRaceButton");
		// Energy stays at 10 because this race costs none.
		Assert.Equal(10, UserDataManager.Instance.userData.energy);
		Assert.Null(Engine.FindPath(Hud + "WhipButton"));
		uint total = FinishRace();
		Assert.Equal(1, User.GetHorse().finishPos);
		Assert.Equal("250", TestGame.Label(Results + "CashWinnings/Winnings"));
		// All of the results total is credited, and it makes up the player's whole cash.
		Assert.Equal(total, UserDataManager.Instance.userData.cash);
		TestGame.Tap(Results + "RightSide/ContinueButton");
		Engine.Advance(2f);
		Assert.NotNull(Engine.FindPath(Screens + "MapScreen/FirstRaceButton"));
		// The tutorial region's race index is now 2, so the next tutorial race follows.
		Assert.Equal(2, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("ftue", 1));
		// This message opens on the map after the first win, and RegionDataManager records that it
		// was seen.
		Assert.Equal(("BREEDING", "Breed a horse for the next tier in MY STABLE."), (TestGame.Label(MapPopup + "Title"), TestGame.Label(MapPopup + "Body")));
		Assert.True(RegionDataManager.Instance.HasSeenBreedingPopupInRegion());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PickingARaceOnTheMapSpendsItsEnergyAndTheIntroLeadsThroughTheCountdownWhereATapAtGoMakesAPerfectStartThatQuickensTheHorseAsTheGoldenReinsDo()
	{
		OpenMap();
		User user = UserDataManager.Instance.userData;
		user.equippedAwardItems.Add("GOLDEN_REINS");
		// The reins are equipped with a single use, which the start spends; the count is 0 below.
		user.UpdateAwardItemUseCount("GOLDEN_REINS", 1);
		Assert.Equal("CIRCUIT RACE", TestGame.Label(Screens + "MapScreen/CircuitButton/Label"));
		TestGame.Tap(Screens + "MapScreen/CircuitButton");
		Engine.Advance(2f);
		// Picking the circuit race spends one energy: 10 becomes 9.
		Assert.Equal(9, UserDataManager.Instance.userData.energy);
		Assert.Equal("CIRCUIT RACE", TestGame.Label(Screens + "RaceIntroScreen/Container/Title"));
		Assert.Equal("REWARD:  200", TestGame.Label(Screens + "RaceIntroScreen/Container/Reward"));
		Assert.Equal(User.laneNumber.ToString(), TestGame.Label(Screens + "RaceIntroScreen/Container/StartPos/Lane"));

		TestGame.Tap(Screens + "RaceIntroScreen/Container/StartButton");
		Assert.Equal("3", TestGame.Label(Screens + "CountdownScreen/Count"));
		float acceleration = User._physics_acceleration;
		while (TestGame.Label(Screens + "CountdownScreen/Count") != "1") Engine.Frame();
		// Frames are stepped one at a time until the count reads 1. Then 0.9 seconds more brings
		// the tap to the moment of GO.
		Engine.Advance(0.9f);
		Engine.Tap(Screens + "CountdownScreen/StartButton");
		Engine.Advance(1f);
		Assert.Equal(InGameFlowManager.FlowState.Race, InGameFlowManager.Instance.GetState());
		Assert.Equal("PERFECT START!", TestGame.Label(Hud + "StartStatus/Label"));
		// Both boosts multiply: 1.15 × 1.1 gives 1.265 times the acceleration read before the
		// start.
		Assert.Equal((acceleration * 1.15f * 1.1f, 0), (User._physics_acceleration, user.GetUseCountsForAwardItem("GOLDEN_REINS")));
		Assert.NotNull(Engine.FindPath(Hud + "WhipButton"));
	}

	[Fact]
	public void ATapAfterTheGatesOpenMakesNoStartAndTheResultsPayNone()
	{
		OpenMap();
		StartRace("CircuitButton");
		// Tap still returns true after the gates open, yet the start bonus on the results is 0.
		Assert.True(Engine.Tap(Screens + "CountdownScreen/StartButton"));
		RunToResults();
		Assert.Equal("0", TestGame.Label(Results + "CashWinnings/Start"));
	}

	[Fact]
	public void WithTooLittleEnergyTheRaceDoesNotStartAndTheEnergyOfferOpens()
	{
		OpenMap();
		// With 1 energy the premier race cannot start. The energy offer opens, energy is
		// unchanged, no mission becomes active and the map stays.
		UserDataManager.Instance.userData.energy = 1;
		TestGame.Tap(Screens + "MapScreen/PremierButton");
		Assert.Equal("Energy Bundle", TestGame.Label("UI Root/Immediate/TargetedOfferScreen/Title"));
		Assert.NotNull(Engine.FindPath("UI Root/Immediate/TargetedOfferScreen/Rewards/Energy"));
		Assert.Equal(1, UserDataManager.Instance.userData.energy);
		Assert.Null(UserDataManager.Instance._activeMission);
		Assert.NotNull(Engine.FindPath(Screens + "MapScreen"));
	}

	[Fact]
	public void TheSixHorsesRunTheirLanesTheHudShowsThemAndTheWhipIsRatedAndBoostsTheUsersHorse()
	{
		OpenMap();
		StartRace("CircuitButton");
		Engine.Advance(3f);
		HashSet<float> lanes = new HashSet<float>();
		foreach (HorseController hc in HorseManager.Instance.HorseControllers) {
			// Three seconds in, every horse is still short of z 345. The set of x positions must
			// hold six values, one per lane.
			Assert.True(hc.HorseTransform.position.z < 345f);
			lanes.Add(hc.HorseTransform.position.x);
		}
		Assert.Equal(6, lanes.Count);
		// The speed bar shows current over top speed, to three decimals, and stamina is still
		// full.
		Assert.Equal(User._physics_cur_speed / User._physics_top_speed, SpeedBar.Instance.Fill.fillAmount, 3);
		Assert.Equal(1f, StaminaBar.Instance.Fill.fillAmount);

		TestGame.Tap(Hud + "PauseButton");
		Vector3 pos = User.HorseTransform.position;
		Engine.Advance(1f);
		// While paused the horse holds its place. After resuming, its z is lower, so the horses
		// run towards decreasing z.
		Assert.Equal(pos, User.HorseTransform.position);
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonOne");
		Assert.True(User.HorseTransform.position.z < pos.z);

		Engine.Tap(Hud + "WhipButton");
		Transform cursor = GameplayHudScript.Instance.BoostCursor.transform;
		while (cursor.localPosition.y < 31f) Engine.Frame();
		float stamina = User._physics_cur_finish, speed = User._physics_cur_speed;
		Engine.Tap(Hud + "WhipButton");
		Assert.Equal("EARLY", TestGame.Label(Hud + "BoostStatus"));
		Engine.Advance(1f);
		// The rated tap costs 2.5 of _physics_cur_finish and raises speed.
		Assert.Equal(stamina - 2.5f, User._physics_cur_finish, 3);
		Assert.True(User._physics_cur_speed > speed);

		Engine.Tap(Hud + "WhipButton");
		// A tap followed by 1.5 seconds is rated VERY LATE, and the race goes on.
		Engine.Advance(1.5f);
		Assert.Equal("VERY LATE", TestGame.Label(Hud + "BoostStatus"));
		Assert.Equal(InGameFlowManager.FlowState.Race, InGameFlowManager.Instance.GetState());

		// With fewer than five usable shirts each goes to one CPU horse and the others keep their own.
		HorseTextureManager few = new HorseTextureManager("Shirt=" + UserHorseManager.GetActiveHorse().jockeycolor + "\nShirt=Shirt_GreenRed\nShirt=Shirt_RedWhite\nShirt=Shirt_PinkWhite\nChampionshipShirt=Shirt_USA\nChampionshipShirt=Shirt_USA");
		string[][] shirts = null;
		Thread pick = new Thread(() => shirts = new[] { few.GetShirtsForCPUHorses(), few.GetChampionshipShirtsForCPUHorses(), few.GetShirtsForFakeOnlineHorses() }) { IsBackground = true };
		pick.Start();
		Assert.True(pick.Join(30000), "picking shirts froze");
		// OrderBy puts nulls first, so each expected array lists them first.
		Assert.Equal(new[] { null, null, "Shirt_GreenRed", "Shirt_PinkWhite", "Shirt_RedWhite" }, shirts[0].OrderBy(s => s));
		Assert.Equal(new[] { null, null, null, null, "Shirt_USA" }, shirts[1].OrderBy(s => s));
		Assert.Equal(new[] { null, "Shirt_GreenRed", "Shirt_PinkWhite", "Shirt_RedWhite", "Shirt_USA" }, shirts[2].OrderBy(s => s));
	}

	[Fact]
	public void TheHorseFurthestOverTheLineWinsPlacesAndTimesFollowDistanceAndTheWinningsAreCreditedOnceThenTheMajorWinLeadsToTheMap()
	{
		OpenMap();
		StartRace("PremierButton", "MajorRaceIntroScreen");
		User._physics_acceleration = 1f;
		// The finish line looks away until the horse of the lane listed first is over it too: all cross in one step.
		LaneData firstLane = LaneManager.Instance.LaneDataList[0];
		// The first-listed lane must not hold the player's horse; otherwise the wait below would
		// end as the player crossed.
		Assert.NotSame(User, firstLane.CurHorseInLane.GetComponentInParent<HorseController>());
		FinishLine.Instance.enabled = false;
		while (firstLane.GetDistanceToFinishFromCurHorse() > 0) Engine.Advance(0.1f);
		FinishLine.Instance.enabled = true;
		while (InGameFlowManager.Instance.GetState() == InGameFlowManager.FlowState.Race) Engine.Advance(0.1f);
		Assert.Equal(InGameFlowManager.FlowState.PhotoFinish, InGameFlowManager.Instance.GetState());
		Assert.Same(User.GetHorse(), HorseManager.Instance.GetWinningHorse());
		List<Horse> field = new List<Horse>();
		foreach (HorseController hc in HorseManager.Instance.HorseControllers) field.Add(hc.GetHorse());
		field.Sort((a, b) => a.finishPos.CompareTo(b.finishPos));
		// Sorted by finishPos, the places run 1 to 6, and neither finishDist nor finishTime
		// decreases down the order.
		for (int i = 1; i < 6; i++) {
			Assert.Equal(i + 1, field[i].finishPos);
			Assert.True(field[i].finishDist >= field[i - 1].finishDist && field[i].finishTime >= field[i - 1].finishTime);
		}
		// The 600 is credited at the photo finish, before any results screen. The checks after the
		// results show it is not added twice.
		Assert.Equal(600u, UserDataManager.Instance.userData.cash);
		Assert.Equal(2, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("major", 1));

		Engine.Advance(5f);
		// A second photo finish slows the game as long as the first: 0.5 s of game time at 0.15.
		PhotoFinishState.Instance.StateStart();
		Engine.Advance(0.5f);
		Assert.Equal(0.15f, Time.timeScale);
		Engine.Advance(3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("You finished in place 1!", TestGame.Label(Screens + "RaceFinishBriefScreen/Place"));
		TestGame.Tap(Screens + "RaceFinishBriefScreen/ContinueButton");
		Engine.Advance(6f);
		Assert.Equal("YOU", TestGame.Label(Results + "Results/Row1/You"));
		Assert.Equal("600", TestGame.Label(Results + "CashWinnings/Winnings"));
		uint total = uint.Parse(TestGame.Label(Results + "CashWinnings/Total").Replace(",", ""));
		Assert.Equal(total, UserDataManager.Instance.userData.cash);
		// The premier win also gives the player 3 crowns.
		Assert.Equal(3, UserDataManager.Instance.userData.raceCrowns);

		TestGame.Tap(Results + "RightSide/ContinueButton");
		Assert.NotNull(Engine.FindPath(Screens + "MajorWinScreen"));
		TestGame.Tap(Screens + "MajorWinScreen/ContinueButton");
		Engine.Advance(2f);
		// The first premier win moves its progress to 2 of 5, and cash is unchanged by leaving.
		Assert.Equal("2/5", TestGame.Label(Screens + "MapScreen/PremierButton/Progress"));
		Assert.Equal(total, UserDataManager.Instance.userData.cash);
	}

	[Fact]
	public void TheMapTellsOnceOfTheUnlockedChampionshipThenOfTheDefeatedTierWhosePremierButtonIsHidden()
	{
		// The races come from the mission data, which may end with a newline.
		TestGame.StartEngine();
		// The mission data is read from the project root with an extra newline. Tier 1 must still
		// have exactly five major races.
		RegionDataManager.Initialize(File.ReadAllText(Path.Combine(Program.Root(), "Assets/Resources/Data/MissionData.txt")) + "\n");
		Assert.Equal(5, RegionDataManager.Instance.GetRegionDataForTier(1).MajorRaces.Count);

		// A major index of 5 out of five races opens the championship. Index 6, set below, means
		// all five premier races are won.
		TestGame.BootPastTutorial(u => RegionDataManager.Instance.SetCurRaceTypeIndexForRegion("major", 1, 5));
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		Assert.Equal(("CHAMPIONSHIP RACE", "The championship races of this tier are open!"), (TestGame.Label(MapPopup + "Title"), TestGame.Label(MapPopup + "Body")));
		TestGame.Tap(MapPopup + "ButtonOne");
		Assert.Null(Engine.FindPath(MapPopup));
		RegionDataManager.Instance.SetCurRaceTypeIndexForRegion("major", 1, 6);
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		Assert.Equal(("CONGRATULATIONS!", "Tier 1 premier races won: 5/5"), (TestGame.Label(MapPopup + "Title"), TestGame.Label(MapPopup + "Body")));
		Assert.Equal((false, true), (Engine.FindPath(Screens + "MapScreen/PremierButton") != null, Engine.FindPath(Screens + "MapScreen/ChampionshipButton") != null));
		TestGame.Tap(MapPopup + "ButtonOne");
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		// The third visit shows no popup: each message is shown only once.
		Assert.Null(Engine.FindPath(MapPopup));
		// The championship of an open tier whose premier races are not won is locked, whatever the current tier.
		RegionDataManager.Instance.GetRegionDataForTier(2).isLocked = false;
		Assert.Equal("LOCKED", RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress("championship", 2));
	}

	[Fact]
	public void ExitingAFullLengthRaceFromThePauseLeadsBackToTheMapAndLeavesNoRivalListeningForTheUsersWhip()
	{
		TestGame.BootPastTutorial(u => RegionDataManager.Instance.SetCurRaceTypeIndexForRegion("major", 1, 5));
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		TestGame.Tap(MapPopup + "ButtonOne");
		StartRace("PremierButton", "MajorRaceIntroScreen");
		// The premier race started here is full length.
		Assert.Equal(RaceType.RaceLength.FULL, UserDataManager.Instance._activeMission.length);
		TestGame.Tap(Hud + "PauseButton");
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonTwo");
		Engine.Advance(2f);
		Assert.NotNull(Engine.FindPath(Screens + "MapScreen/PremierButton"));
		// The private static OnWhipComplete event is read by reflection; null means no handler is
		// left subscribed after leaving the race.
		Assert.Null(typeof(UserHorseAnimListener).GetField("OnWhipComplete", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ALostRacePaysNoRewardKeepsItsMissionAndItsRetryWithoutAVideoLeadsBackToTheMap()
	{
		OpenMap();
		StartRace("CircuitButton");
		// Near-zero acceleration leaves the player last, in place 6.
		User._physics_acceleration = 0.01f;
		while (InGameFlowManager.Instance.GetState() == InGameFlowManager.FlowState.Race) Engine.Advance(0.5f);
		Engine.Advance(5f);
		Assert.Equal("You finished in place 6!", TestGame.Label(Screens + "RaceFinishBriefScreen/Place"));
		TestGame.Tap(Screens + "RaceFinishBriefScreen/ContinueButton");
		Engine.Advance(6f);
		Assert.Equal("0", TestGame.Label(Results + "CashWinnings/Winnings"));
		// A lost race keeps the circuit index at 1 and gives no crowns.
		Assert.Equal(1, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("circuit", 1));
		Assert.Equal(0, UserDataManager.Instance.userData.raceCrowns);

		TestGame.Tap(Results + "RightSide/ContinueButton");
		Assert.Equal("TRY AGAIN?", TestGame.Label("UI Root/Popups/Popup(Clone)/Container/Title"));
		// The retry offer asks for a video. No video completes, so VIDEO INCOMPLETE follows, and
		// its second button returns to the map with progress unchanged at 1/3.
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonOne");
		Assert.Equal("VIDEO INCOMPLETE", TestGame.Label("UI Root/Popups/Popup(Clone)/Container/Title"));
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonTwo");
		Engine.Advance(2f);
		Assert.Equal("1/3", TestGame.Label(Screens + "MapScreen/CircuitButton/Progress"));
	}

	[Fact]
	public void AnOnlineStakesBetIsPaidAtTheCountdownAndTheWinIsReportedToTheLeaderboardWhichMarksThePlayerAndWhoseBackLeadsToTheMainMenu()
	{
		OpenMap();
		// A rival with 90,000 points is put on the leaderboard server so that the player ranks
		// second.
		TestGame.Server.Scores["local:a"] = new JObject { ["userId"] = "local:a", ["nickName"] = "Ann", ["score"] = 90000 };
		UserDataManager.Instance.userData.nickName = "Me";
		// 1,000 cash covers the 300 bet, which is taken when Bet is tapped, leaving 700.
		ResourceManager.Instance.AddCash(1000);
		Assert.Equal("ONLINE STAKES", TestGame.Label(Screens + "MapScreen/OnlineStakesButton/Label"));
		TestGame.Tap(Screens + "MapScreen/OnlineStakesButton");
		Engine.Advance(2f);
		Assert.Equal("BET 300 TO WIN 600", TestGame.Label(Screens + "OnlineRaceIntroScreen/BetButton/Label"));
		TestGame.Tap(Screens + "OnlineRaceIntroScreen/BetButton");
		Assert.Equal(700u, UserDataManager.Instance.userData.cash);
		Engine.Advance(3f);
		Assert.Equal("600", TestGame.Label(Hud + "Wager/Amount"));
		User._physics_acceleration = 1f;
		uint total = FinishRace();
		int bonus = 0;
		foreach (string part in new[] { "Fame", "Start", "Finish", "Odds" }) bonus += int.Parse(TestGame.Label(Results + "CashWinnings/" + part).Replace(",", ""));
		// The total is the 600 won plus the four bonus labels; for example, Fame 100 and the rest
		// 0 would give 700.
		Assert.Equal(("600", 600 + bonus), (TestGame.Label(Results + "CashWinnings/Winnings"), (int)total));
		Assert.Equal(700 + total, UserDataManager.Instance.userData.cash);
		// The score sent to the leaderboard under the player's Cognito id equals the total.
		Assert.Equal(total, (long)TestGame.Server.Scores[AWSManager.Instance.GetCognitoId()]["score"]);

		TestGame.Tap(Results + "RightSide/ContinueButton");
		Engine.Advance(2f);
		const string rows = Screens + "OnlineStakesLeaderboardScreen/Rows/";
		Assert.Equal("Ann", TestGame.Label(rows + "Row1/Info/Name"));
		Assert.Equal("Me (YOU)", TestGame.Label(rows + "Row2/Info/Name"));
		Assert.NotNull(Engine.FindPath(rows + "Row2/YouArrow"));
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMainMenusRaceSeasonSellsTheSeasonHorseThenItsLiveEventScreenStartsTheCurrentSeriesNextRaceWhoseEndLeadsBackToItAndItsInfoPagesThroughTheSeasonTips()
	{
		// The season horse costs exactly 4,500, so buying it leaves 0.
		User user = TestGame.BootPastTutorial(u => u.cash = 4500);
		TestGame.Tap(Screens + "MainMenuScreen/RaceSeasonButton");
		Engine.Advance(5f);
		Assert.Equal("4,500", TestGame.Label(Screens + "HorseBreedingScreen/Select/Standard/Cost"));
		TestGame.Tap(Screens + "HorseBreedingScreen/Select/Standard");
		TestGame.Tap("UI Root/Popups/PopupMini(Clone)/Container/ButtonOne");
		Assert.Equal((TimedSeasonManager.Status.IN_PROGRESS, 0u), (TimedSeasonManager.GetSeasonStatus(), user.cash));
		Horse seasonHorse = UserHorseManager.GetHorseByTier(101);
		// The purchase makes region 101 current, and the tier 1 horse stays an adult.
		Assert.Equal(("standard", Horse.LifeStage.ADULT, 101), (seasonHorse.breed, seasonHorse.lifeStage, RegionDataManager.Instance.CUR_REGION));
		Assert.Equal(Horse.LifeStage.ADULT, UserHorseManager.GetHorseByTier(1).lifeStage);
		TestGame.Tap(Screens + "HorseAppearanceScreen/Right/ContinueButton");
		const string Series = Screens + "LiveEventScreen/Categories/";
		Assert.Equal(("ROSES SERIES", "1/25", true), (TestGame.Label(Series + "Series1/Title"), TestGame.Label(Series + "Series1/Progress"), Engine.FindPath(Series + "Series1/Sparkles") != null));
		Assert.NotNull(Engine.FindPath(Series + "Series2/Lock"));
		// SetComplete(false) must keep the lock sprite enabled, and tapping the locked series
		// leaves the live event screen in place.
		Engine.FindPath(Series + "Series2").GetComponent<LiveEventCategoryButton>().SetComplete(false);
		Assert.True(Engine.FindPath(Series + "Series2/Lock").GetComponent<UISprite>().enabled);
		TestGame.Tap(Series + "Series2");
		Assert.NotNull(Engine.FindPath(Screens + "LiveEventScreen"));
		TestGame.Tap(Series + "Series1");
		Engine.Advance(2f);
		TestGame.Tap(Screens + "RaceIntroScreen/Container/StartButton");
		Engine.Advance(3f);
		// The started race is seasonal and run by the season horse.
		Assert.Equal(("seasonal", seasonHorse), (UserDataManager.Instance._activeMission.type, User.GetHorse()));
		User._physics_acceleration = 1f;
		RunToResults();
		TestGame.Tap(Results + "RightSide/ContinueButton");
		Engine.Advance(2f);
		Assert.Equal("2/25", TestGame.Label(Series + "Series1/Progress"));

		TestGame.Tap(Screens + "LiveEventScreen/InfoButton");
		const string overview = "UI Root/Immediate/LiveEventOverviewScreen/";
		Assert.Equal(("Race in season events to earn season tokens.", "NEXT"), (TestGame.Label(overview + "Tip"), TestGame.Label(overview + "NextButton/Label")));
		// Tap returns false on the first page.
		Assert.False(Engine.Tap(overview + "PrevArrow"));
		TestGame.Tap(overview + "NextArrow");
		// The arrow and the button each move on one page, reaching page 3, whose button reads
		// LET'S GO! and closes the overview.
		TestGame.Tap(overview + "NextButton");
		Assert.Equal(("Win the season's big race to take home the grand prize!", "LET'S GO!"), (TestGame.Label(overview + "Tip"), TestGame.Label(overview + "NextButton/Label")));
		Assert.NotNull(Engine.FindPath(overview + "Pages/Page3"));
		Assert.Null(Engine.FindPath(overview + "Pages/Page1"));
		TestGame.Tap(overview + "NextButton");
		Assert.Null(Engine.FindPath(overview));
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		// Going back from the live event sets the current region to tier 1 again.
		Assert.Equal(1, RegionDataManager.Instance.CUR_REGION);
		TestGame.Tap(Screens + "MainMenuScreen/RaceSeasonButton");
		Assert.Equal("2/25", TestGame.Label(Series + "Series1/Progress"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AfterARestartOnTheSeasonsHorseSelectRaceOpensTheMapOfThePlayersOwnTier()
	{
		// These fields make the restarted player a returning adult past the first steps.
		TestGame.BootPastTutorial(u => { u.isNewUser = false; u.age = 30; u.ftuePhaseIndex = 1; });
		TestGame.Tap(Screens + "MainMenuScreen/RaceSeasonButton");
		Assert.NotNull(Engine.FindPath(Screens + "HorseBreedingScreen"));
		// Restarting on the same saved data after the season horse select was opened.
		TestGame.Boot(Application.persistentDataPath);
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		Assert.Equal("TIER 1", TestGame.Label(Screens + "MapScreen/Region"));
		Assert.NotNull(Engine.FindPath(Screens + "MapScreen/CircuitButton"));
	}

	[Fact]
	public void TheSeasonsTwentyFifthRaceIsAMajorForTheUpgradedSeasonHorseWhoseWinUnlocksTheGoldenWhipAndOpensTheNextSeries()
	{
		Horse seasonHorse = null;
		TestGame.BootPastTutorial(u => {
			TimedSeasonManager.BeginSeason();
			seasonHorse = HorseTypeManager.Instance.GetHorseFromKey("101Standard");
			seasonHorse.attr1 = seasonHorse.attr2 = seasonHorse.attr3 = seasonHorse.attr4 = 360; // with every season upgrade
			seasonHorse.tier = 101;
			seasonHorse.lifeStage = Horse.LifeStage.ADULT;
			UserHorseManager.SetNextTierHorse(seasonHorse, 101);
			// An index of 25 makes the next seasonal race the 25th.
			RegionDataManager.Instance.SetCurRaceTypeIndexForRegion("seasonal", 101, 25);
		});
		TestGame.Tap(Screens + "MainMenuScreen/RaceSeasonButton");
		TestGame.Tap(Screens + "LiveEventScreen/Categories/Series1");
		Engine.Advance(2f);
		TestGame.Tap(Screens + "MajorRaceIntroScreen/Container/StartButton");
		Engine.Advance(3f);
		Mission major = UserDataManager.Instance._activeMission;
		// The active mission is race 25, and the season horse meets its attr1 requirement.
		Assert.Equal((25, true), (major.idx, major.req_attr1 <= seasonHorse.attr1));
		User._physics_acceleration = 1f;
		RunToResults();
		TestGame.Tap(Results + "RightSide/ContinueButton");
		TestGame.Tap(Screens + "MajorWinScreen/ContinueButton");
		Assert.Equal("YOU WON THE GOLDEN WHIP!", TestGame.Label("UI Root/Popups/PopupItemUnlocked(Clone)/Container/Title"));
		Assert.True(AwardItemManager.IsAwardItemUnlocked(AwardItem.GOLDEN_WHIP));
		TestGame.Tap("UI Root/Popups/PopupItemUnlocked(Clone)/Container/CloseButton");
		Engine.Advance(2f);
		const string Series = Screens + "LiveEventScreen/Categories/";
		// The next series opens at 1 of 25.
		Assert.Equal("1/25", TestGame.Label(Series + "Series2/Progress"));
		TestGame.Tap(Series + "Series2");
		Engine.Advance(2f);
		Assert.Equal("BLACK-EYED SUSANS SERIES", TestGame.Label(Screens + "RaceIntroScreen/Container/Title"));
		Assert.Empty(Engine.Errors);
	}
}
