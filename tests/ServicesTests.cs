using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void ServedDynamicDataReachesTheGameAndIsCachedAndWithTheServerDownTheCacheOrTheBaseDataServes()
	{
		// The base file is edited in two values, so the served data can be told apart from the
		// base data on each later boot.
		JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Program.Root(), "Assets/Resources/Data/BaseDynamicData.json")));
		// The final boot, with neither server nor cache, expects 499, so only served or cached
		// data yields 199.
		data["iap_data"]["cash_small"]["costUsd"] = 199;
		data["runtime_vars"]["oneUpgradeAtATime"] = true;
		GameServerStandIn server = new GameServerStandIn();
		// Only the two edited sections are served.
		server.DynamicData["iap_data"] = data["iap_data"];
		server.DynamicData["runtime_vars"] = data["runtime_vars"];
		// A null folder boots on a fresh one; its path is kept so a later boot reads the same
		// cache.
		string dir = TestGame.Boot(null, server);
		Assert.Empty(Engine.Errors);
		Assert.Equal(199, TTStoreItemManager.Instance.GetTTStoreItemByItemId("cash_small").costUsd);
		Assert.True(TTRuntime.Instance.Variables.oneUpgradeAtATime);

		server.Stop();
		// Same folder with the server down: the values can only come from the cache written by the
		// first boot.
		TestGame.Boot(dir, server);
		Assert.Equal(199, TTStoreItemManager.Instance.GetTTStoreItemByItemId("cash_small").costUsd);
		Assert.True(TTRuntime.Instance.Variables.oneUpgradeAtATime);
		// A fresh folder with the server down has no cache, so the base data gives 499 and false.
		TestGame.Boot(null, server);
		Assert.Equal(499, TTStoreItemManager.Instance.GetTTStoreItemByItemId("cash_small").costUsd);
		Assert.False(TTRuntime.Instance.Variables.oneUpgradeAtATime);
	}

	static GameServerStandIn ServerFor(string dir, string userId)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "cognito-identity"), userId);
		return new GameServerStandIn();
	}

	/// <summary>
	/// Metadata is stored as a JSON string, not a nested object; Award("a1", "cash", 5000, "shard",
	/// 2) gives awards {cash: 5000} and metadata holding type "shard" and place 2 as text.
	/// </summary>
	static JObject Award(string id, string currency, int amount, string board, int place)
	{
		return new JObject { ["id"] = id, ["type"] = "leaderboard", ["awards"] = new JObject { [currency] = amount },
			["metadata"] = new JObject { ["type"] = board, ["place"] = place }.ToString() };
	}

	[Fact]
	public void PendingAwardsShowInTheResultsRewardPopupAndAreClaimedOnce()
	{
		string dir = TestGame.NewDataDir();
		GameServerStandIn server = ServerFor(dir, "local:p1");
		// The assertions below expect the "shard" award in the Global row and the "cohort" award
		// in the League row.
		server.PendingAwards["local:p1"] = new List<JObject> {
			Award("a1", "cash", 5000, "shard", 2),
			Award("a2", "premium", 20, "cohort", 1) };
		TestGame.Boot(dir, server);
		ScreenManager.Instance.InitializeNewScreen(global::Screens.SCREEN_MAINMENU);
		// The menu gets a second to ask for awards, the reply is awaited, and a further second
		// lets the reward popup appear.
		Engine.Advance(1f);
		Program.AwaitWeb();
		Engine.Advance(1f);
		const string rows = "UI Root/Popups/RewardPopup(Clone)/Container/Leaderboards/";
		Assert.Equal("2ND PLACE", TestGame.Label(rows + "Global/Place"));
		Assert.Equal("5,000", TestGame.Label(rows + "Global/Reward"));
		Assert.Equal("1ST PLACE", TestGame.Label(rows + "League/Place"));
		Assert.Equal("20", TestGame.Label(rows + "League/Reward"));
		TestGame.Tap("UI Root/Popups/RewardPopup(Clone)/Container/ButtonOne");
		Engine.Advance(1f);
		Program.AwaitWeb();
		Assert.Equal(new[] { "a1", "a2" }, server.ClaimedAwardIds);
		Assert.Equal(5000u, UserDataManager.Instance.userData.cash);
		Assert.Equal(20, UserDataManager.Instance.userData.premium);
		Assert.Empty(server.PendingAwards["local:p1"]);
	}

	[Fact]
	public void OfferWallRewardsAreGrantedOnceAndMarkedClaimed()
	{
		string dir = TestGame.NewDataDir();
		GameServerStandIn server = ServerFor(dir, "local:p2");
		// The assertions map "horseshoes" to premium and "bucks" to cash.
		server.PendingRewards["local:p2"] = new List<JObject> { JObject.Parse("{ id: 'r1', currency: 'horseshoes', amount: 15 }"), JObject.Parse("{ id: 'r2', currency: 'bucks', amount: 700 }") };
		TestGame.Boot(dir, server);
		Assert.Equal(15, UserDataManager.Instance.userData.premium);
		Assert.Equal(700u, UserDataManager.Instance.userData.cash);
		Assert.Equal(new[] { "r1", "r2" }, server.ClaimedRewardIds);
		// A second boot on the same folder and server must not grant the already claimed rewards
		// again.
		TestGame.Boot(dir, server);
		Assert.Equal(15, UserDataManager.Instance.userData.premium);

		// A claim that does not reach the server grants nothing; the next check grants the reward once.
		server.PendingRewards["local:p2"].Add(JObject.Parse("{ id: 'r3', currency: 'horseshoes', amount: 5 }"));
		GameServerStandIn down = new GameServerStandIn();
		down.Stop();
		string url = TTWebServices.GameServer.Url;
		// The check starts on the working URL, and the URL is switched before its web calls are
		// awaited, so requests made after the switch go to the stopped server.
		TTOfferWallManager.CheckPendingOffers();
		TTWebServices.GameServer.Url = down.Url;
		Program.AwaitWeb();
		Assert.Equal(15, UserDataManager.Instance.userData.premium);
		// With the URL restored, r3 is still pending and is granted once: 15 + 5 = 20 premium.
		TTWebServices.GameServer.Url = url;
		TTOfferWallManager.CheckPendingOffers();
		Program.AwaitWeb();
		Assert.Equal(20, UserDataManager.Instance.userData.premium);
		Assert.Equal(new[] { "r1", "r2", "r3" }, server.ClaimedRewardIds);
	}

	const string Screens = "UI Root/Screens/";
	const string Mini = "UI Root/Popups/PopupMini(Clone)/Container/";
	const string Back = Screens + "HUD/Container/BackButton";
	const string Settings = Screens + "SettingsScreen/";

	/// <summary>A player past the first races, on the main menu.</summary>
	static User ToMainMenu(string dataDir = null)
	{
		// Marks the user as not new, age 30 and FTUE phase index 1, before the main menu opens.
		return TestGame.BootPastTutorial(u =>
			(u.isNewUser, u.age, u.ftuePhaseIndex) = (false, 30, 1), dataDir);
	}

	/// <summary>From the main menu, buys the first speed upgrade of the horse in the stable.</summary>
	static void BuyAnUpgrade()
	{
		// Each Tap advances a second and awaits web calls, so the next screen exists before it is
		// tapped; the last tap confirms in the mini popup.
		TestGame.Tap(Screens + "MainMenuScreen/StableButton");
		TestGame.Tap(Screens + "MyStableScreen/Panel/UpgradesButton");
		TestGame.Tap(Screens + "UpgradesScreen/CashButton");
		TestGame.Tap(Mini + "ButtonOne");
	}

	[Fact]
	public void TheAppStartAndTheEventsOfAPurchaseAndARaceReachSwrveWithTheirAttributes()
	{
		// The SDK's live event list is cleared before boot, so exactly one app.start must be
		// recorded.
		List<KeyValuePair<string, Dictionary<string, string>>> events = SwrveComponent.Instance.SDK.Events;
		events.Clear();
		User user = ToMainMenu();
		string playerId = AWSManager.Instance.GetCognitoId();
		Assert.Equal(playerId, Assert.Single(events, e => e.Key == "app.start").Value["player_id"]);
		Assert.True(DravaRio.DravaRioSDK.SwrveInitiaized);
		// 200 cash is what both purchase events report as the upgrade's cost.
		user.cash = 200;
		BuyAnUpgrade();
		Dictionary<string, string> item = events.FindLast(e => e.Key == "item.purchase").Value;
		Assert.Equal(("Speed Training1", "Upgrade", "200"), (item["item_id"], item["item_type"], item["cash"]));
		Dictionary<string, string> spend = events.FindLast(e => e.Key == "purchase").Value;
		Assert.Equal(("Speed Training1", "cash", "200"), (spend["item"], spend["currency"], spend["cost"]));

		// Two Back taps return from the upgrades screen through the stable to the main menu.
		TestGame.Tap(Back);
		TestGame.Tap(Back);
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		TestGame.Tap(Screens + "MapScreen/CircuitButton");
		Engine.Advance(2f);
		TestGame.Tap(Screens + "RaceIntroScreen/Container/StartButton");
		Engine.Advance(3f);
		// Raised acceleration lets the player's horse win; the loop steps a tenth of a second
		// until the race state ends.
		HorseManager.Instance.GetUserHorseController()._physics_acceleration = 1f;
		while (InGameFlowManager.Instance.GetState() == InGameFlowManager.FlowState.Race) Engine.Advance(0.1f);
		Engine.Advance(5f);
		// Cash is read before Continue, so the reported bonus must equal what Continue added.
		uint cash = user.cash;
		TestGame.Tap(Screens + "RaceFinishBriefScreen/ContinueButton");
		Engine.Advance(6f);
		Dictionary<string, string> race = events.FindLast(e => e.Key == "race.win").Value;
		Assert.Equal(((user.cash - cash).ToString(), "true", playerId), (race["bonus"], race["did_win"], race["player_id"]));
	}

	[Fact]
	public void TheDailyBonusAnUpgradeAndABredFoalScheduleTheirNotificationsAndTheSettingsSwitchCancelsAndRestoresThem()
	{
		User user = ToMainMenu();
		(user.cash, user.lastBonusDate) = (5000, TTDateTime.Now.AddHours(-48));
		RegionData tier1 = RegionDataManager.Instance.GetRegionDataForTier(1);
		// An index past the FTUE race count marks tier one's tutorial races done; the data is
		// marked dirty, given a frame, then synchronized to storage.
		tier1.curIdxFTUE = tier1.FTUERaces.Count + 1;
		PhotoFinish.Storage.PersistentData.SetDirty();
		Engine.Advance(0.1f);
		PhotoFinish.Storage.PersistentData.Synchronize();
		BuyAnUpgrade();
		TestGame.Tap(Screens + "UpgradesScreen/CashButton");
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonTwo");
		Engine.Advance(1f);
		// Closes the targeted offer and confirms leaving it.
		TestGame.Tap("UI Root/Immediate/TargetedOfferScreen/CloseButton");
		TestGame.Tap("UI Root/Immediate/TargetedOfferScreen/ConfirmExit/Container/LeaveButton");
		TestGame.Tap(Back);
		TestGame.Tap(Screens + "MyStableScreen/Panel/BreedingButton");
		Engine.Advance(5f);
		TestGame.Tap(Screens + "HorseBreedingScreen/Select/Standard");
		TestGame.Tap(Mini + "ButtonOne");
		// Thirty seconds let the breeding run long enough to schedule the foal's notifications.
		Engine.Advance(30f);
		var pending = TTNativeUtils.Instance.ScheduledNotifications;
		// Order and delays both count; 86400 seconds is one day.
		Assert.Equal(new[] { ("Your daily bonus is ready!", 86400), ("Your Speed Training upgrade is done!", 300),
			("Your foal is halfway through training!", 86400), ("Your foal is almost grown up!", 172180) }, pending.Values.Select(n => (n.message, n.delaySeconds)));

		TestGame.Tap(Screens + "HorseBreedingScreen/Final/FinalizeButton");
		TestGame.Tap(Back);
		TestGame.Tap(Screens + "MainMenuScreen/SettingsButton");
		// Switching notifications off clears every scheduled one; switching back on reschedules
		// seven.
		TestGame.Tap(Settings + "NotificationsSwitch");
		Assert.Empty(pending);
		Assert.Equal("OFF", TestGame.Label(Settings + "NotificationsSwitch/Off"));
		TestGame.Tap(Settings + "NotificationsSwitch");
		Assert.Equal(7, pending.Count);
	}

	[Fact]
	public void TheReportedScoresLeaderboardShowsTheServersNamesAndRanksAndAPlayersNameCanBeHiddenAndShown()
	{
		string dir = TestGame.NewDataDir();
		GameServerStandIn server = ServerFor(dir, "local:me");
		server.Scores["local:a"] = new JObject { ["userId"] = "local:a", ["nickName"] = "Ann", ["score"] = 9000 };
		server.Scores["local:b"] = new JObject { ["userId"] = "local:b", ["nickName"] = "Bob", ["score"] = 100 };
		TestGame.Boot(dir, server);
		UserDataManager.Instance.userData.nickName = "Me";
		LeaderboardInterface.ReportScore(2500, (live, previous) => { }, (score) => { });
		Program.AwaitWeb();
		Assert.Equal(2500L, (long)server.Scores["local:me"]["score"]);
		ScreenManager.Instance.InitializeNewScreen(global::Screens.SCREEN_ONLINE_STAKES_LEADERBOARD);
		Engine.Advance(1f);
		const string rows = "UI Root/Screens/OnlineStakesLeaderboardScreen/Rows/";
		// Rows rank by score, highest first: 9000, 2500, 100; only the player's own row gets "
		// (YOU)" and the arrow.
		Assert.Equal(("1", "Ann"), (TestGame.Label(rows + "Row1/Rank"), TestGame.Label(rows + "Row1/Info/Name")));
		Assert.Equal(("2", "Me (YOU)"), (TestGame.Label(rows + "Row2/Rank"), TestGame.Label(rows + "Row2/Info/Name")));
		Assert.Equal(("3", "Bob"), (TestGame.Label(rows + "Row3/Rank"), TestGame.Label(rows + "Row3/Info/Name")));
		Assert.NotNull(Engine.FindPath(rows + "Row2/YouArrow"));
		Assert.Null(Engine.FindPath(rows + "Row3/YouArrow"));

		const string popup = "UI Root/Popups/UserPopup(Clone)/Container/";
		TestGame.Tap(rows + "Row3");
		Assert.Equal(("Bob", "BLOCK NAME"), (TestGame.Label(popup + "PlayerName"), TestGame.Label(popup + "ButtonOne/Label")));
		TestGame.Tap(popup + "ButtonOne");
		// A blocked name keeps its first letter and stars the rest: "Bob" becomes "B**".
		Assert.Equal("B**", TestGame.Label(rows + "Row3/Info/Name"));
		Engine.Advance(1f);
		TestGame.Tap(rows + "Row3");
		Assert.Equal("SHOW NAME", TestGame.Label(popup + "ButtonOne/Label"));
		TestGame.Tap(popup + "ButtonOne");
		Assert.Equal("Bob", TestGame.Label(rows + "Row3/Info/Name"));

		// The row refilled for other players, as a pooled list does: a clean player after a blocked one
		// shows their picture, and a player without a picture gets no late reply for the one before.
		var asked = new List<System.Action<string, Texture2D>>();
		// Picture requests are recorded so the test can answer each reply later, in any order.
		LeaderboardRow.OnPictureRequested += (url, reply) => asked.Add(reply);
		TestGame.Tap(rows + "Row3");
		// Blocks Bob again so the refilled row follows a blocked player.
		TestGame.Tap(popup + "ButtonOne");
		LeaderboardRow row = Engine.FindPath(rows + "Row3").GetComponent<LeaderboardRow>();
		Helpers.instance.ProfilePictureCache["eve.png"] = new Texture2D(8, 8);
		// Eve's picture is already cached, and her reply is then answered.
		row.SetData(3, "Eve", -1, 100, profilePicUrl: "eve.png");
		asked[0]("eve.png", new Texture2D(8, 8));
		Assert.NotNull(Engine.FindPath(rows + "Row3/Info/RawPic"));
		TestGame.Tap(rows + "Row3");
		Assert.NotNull(Engine.FindPath(popup + "RawPic"));
		TestGame.Tap(popup + "CloseButton");
		// Eve's request is repeated and the row refilled with Dan, who has no picture; the late
		// reply for Eve must leave Dan with the placeholder.
		row.SetData(3, "Eve", -1, 100, profilePicUrl: "eve.png");
		row.SetData(3, "Dan", -1, 100);
		asked[1]("eve.png", new Texture2D(8, 8));
		Assert.Null(Engine.FindPath(rows + "Row3/Info/RawPic"));
		Assert.NotNull(Engine.FindPath(rows + "Row3/Info/Pic"));
	}

	[Fact]
	public void TheLanguageSelectorSwitchesTheLanguageFontsAndLabelsAndKeepsIt()
	{
		string dir = TestGame.NewDataDir();
		ToMainMenu(dir);
		TestGame.Tap(Screens + "MainMenuScreen/SettingsButton");
		const string language = Settings + "LanguageSelector/";
		Assert.Equal("ENGLISH", TestGame.Label(language + "Language"));
		TestGame.Tap(language + "RightArrow");
		// One step right from English gives French, which switches the font replacement to
		// DynamicFont.
		Assert.Equal(("FRANÇAIS", TTLocManager.Language.FRENCH), (TestGame.Label(language + "Language"), iLoc.Instance.CurLanguage));
		FontManagerConfig fonts = Resources.Load<FontManagerConfig>("FontManagerConfig");
		Assert.Equal("DynamicFont", fonts.FontPrefab.replacement.name);

		TestGame.Tap(Back);
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		Assert.Equal("NIVEAU 1", TestGame.Label(Screens + "MapScreen/Region"));
		// A reboot on the same folder keeps French and its font; one step left restores English
		// and BitmapFont.
		ToMainMenu(dir);
		fonts = Resources.Load<FontManagerConfig>("FontManagerConfig");
		Assert.Equal("DynamicFont", fonts.FontPrefab.replacement.name);
		TestGame.Tap(Screens + "MainMenuScreen/SettingsButton");
		TestGame.Tap(language + "LeftArrow");
		Assert.Equal(("ENGLISH", "BitmapFont"), (TestGame.Label(language + "Language"), fonts.FontPrefab.replacement.name));
	}
}
