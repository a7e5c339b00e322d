using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void ServedDynamicDataReachesTheGameAndIsCachedAndWithTheServerDownTheCacheOrTheBaseDataServes()
	{
		JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Program.Root(), "Assets/Resources/Data/BaseDynamicData.json")));
		data["iap_data"]["cash_small"]["costUsd"] = 199;
		data["runtime_vars"]["oneUpgradeAtATime"] = true;
		GameServerStandIn server = new GameServerStandIn();
		server.DynamicData["iap_data"] = data["iap_data"];
		server.DynamicData["runtime_vars"] = data["runtime_vars"];
		string dir = TestGame.Boot(null, server);
		Assert.Empty(Engine.Errors);
		Assert.Equal(199, TTStoreItemManager.Instance.GetTTStoreItemByItemId("cash_small").costUsd);
		Assert.True(TTRuntime.Instance.Variables.oneUpgradeAtATime);

		server.Stop();
		TestGame.Boot(dir, server);
		Assert.Equal(199, TTStoreItemManager.Instance.GetTTStoreItemByItemId("cash_small").costUsd);
		Assert.True(TTRuntime.Instance.Variables.oneUpgradeAtATime);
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
		server.PendingAwards["local:p1"] = new List<JObject> {
			Award("a1", "cash", 5000, "shard", 2),
			Award("a2", "premium", 20, "cohort", 1) };
		TestGame.Boot(dir, server);
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU);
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
		server.PendingRewards["local:p2"] = new List<JObject> { JObject.Parse("{ id: 'r1', currency: 'horseshoes', amount: 15 }"), JObject.Parse("{ id: 'r2', currency: 'bucks', amount: 700 }") };
		TestGame.Boot(dir, server);
		Assert.Equal(15, UserDataManager.Instance.userData.premium);
		Assert.Equal(700u, UserDataManager.Instance.userData.cash);
		Assert.Equal(new[] { "r1", "r2" }, server.ClaimedRewardIds);
		TestGame.Boot(dir, server);
		Assert.Equal(15, UserDataManager.Instance.userData.premium);
	}

	[Fact]
	public void TheEventsOfARaceAndAPurchaseReachSwrveWithTheirAttributes()
	{
		TestGame.Boot();
		List<KeyValuePair<string, Dictionary<string, string>>> events = SwrveComponent.Instance.SDK.Events;
		TTAnalyticsManager.Instance.TrackRaceEvent(TTEventNames.RaceAction.Win, new RaceType.RaceBonus { Fame = 100, Finish = 50 }, new Wager(200, 500, 0), true);
		ResourceManager.Instance.AddCash(1000);
		ResourceManager.Instance.DeductCash(300, ResourceManager.Category.Upgrade, "Speed2");
		Dictionary<string, string> race = events.FindLast(e => e.Key == "race.win").Value;
		Assert.Equal(("150", "200", "500", "true"), (race["bonus"], race["bet"], race["win"], race["did_win"]));
		Dictionary<string, string> item = events.FindLast(e => e.Key == "item.purchase").Value;
		Assert.Equal(("Speed2", "Upgrade", "300"), (item["item_id"], item["item_type"], item["cash"]));
		Dictionary<string, string> spend = events.FindLast(e => e.Key == "purchase").Value;
		Assert.Equal(("Speed2", "cash", "300"), (spend["item"], spend["currency"], spend["cost"]));
	}

	[Fact]
	public void TheDailyBonusNotificationIsScheduledAndTheSettingsSwitchCancelsAndRestoresNotifications()
	{
		TestGame.Boot();
		RegionData tier1 = RegionDataManager.Instance.GetRegionDataForTier(1);
		tier1.curIdxFTUE = tier1.FTUERaces.Count + 1;
		UserDataManager.Instance.userData.lastBonusDate = new TTDateTime(System.DateTime.Now.AddDays(-2));
		PhotoFinish.Storage.PersistentData.Save();
		PhotoFinish.Storage.PersistentData.Synchronize();
		Engine.Advance(1f);
		var pending = TTNativeUtils.Instance.ScheduledNotifications;
		Assert.Equal(("Your daily bonus is ready!", 86400), (pending[UserDataManager.Instance.userData.dailyBonusNotifIndex].message, pending[UserDataManager.Instance.userData.dailyBonusNotifIndex].delaySeconds));

		GameObject settingSwitch = new GameObject("NotificationsSwitch");
		GameObject on = new GameObject("On"), off = new GameObject("Off");
		on.transform.parent = off.transform.parent = settingSwitch.transform;
		OnOffSwitch onOff = settingSwitch.AddComponent<OnOffSwitch>();
		(onOff.SettingKey, onOff.OnObject, onOff.OffObject) = ("setting.notifications", on, off);
		TestGame.Tap("NotificationsSwitch");
		Assert.Empty(pending);
		Assert.True(off.activeSelf);
		TestGame.Tap("NotificationsSwitch");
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
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONLINE_STAKES_LEADERBOARD);
		Engine.Advance(1f);
		const string rows = "UI Root/Screens/OnlineStakesLeaderboardScreen/Rows/";
		Assert.Equal(("1", "Ann"), (TestGame.Label(rows + "Row1/Rank"), TestGame.Label(rows + "Row1/Info/Name")));
		Assert.Equal(("2", "Me (YOU)"), (TestGame.Label(rows + "Row2/Rank"), TestGame.Label(rows + "Row2/Info/Name")));
		Assert.Equal(("3", "Bob"), (TestGame.Label(rows + "Row3/Rank"), TestGame.Label(rows + "Row3/Info/Name")));
		Assert.NotNull(Engine.FindPath(rows + "Row2/YouArrow"));
		Assert.Null(Engine.FindPath(rows + "Row3/YouArrow"));

		const string popup = "UI Root/Popups/UserPopup(Clone)/Container/";
		TestGame.Tap(rows + "Row3");
		Assert.Equal(("Bob", "BLOCK NAME"), (TestGame.Label(popup + "PlayerName"), TestGame.Label(popup + "ButtonOne/Label")));
		TestGame.Tap(popup + "ButtonOne");
		Assert.Equal("B**", TestGame.Label(rows + "Row3/Info/Name"));
		Engine.Advance(1f);
		TestGame.Tap(rows + "Row3");
		Assert.Equal("SHOW NAME", TestGame.Label(popup + "ButtonOne/Label"));
		TestGame.Tap(popup + "ButtonOne");
		Assert.Equal("Bob", TestGame.Label(rows + "Row3/Info/Name"));
	}

	[Fact]
	public void TheLanguageSelectorSwitchesTheLanguageAndFontsAndTheLiveEventOverviewPagesThroughItsTips()
	{
		TestGame.Boot();
		GameObject selectorObj = new GameObject("LanguageSelector");
		LanguageSelector selector = selectorObj.AddComponent<LanguageSelector>();
		selector.CurLangLabel = new GameObject("Label").AddComponent<UILabel>();
		Engine.Advance(0.1f);
		Assert.Equal("ENGLISH", selector.CurLangLabel.text);
		selector.OnArrowRight();
		Assert.Equal(("FRANÇAIS", TTLocManager.Language.FRENCH), (selector.CurLangLabel.text, iLoc.Instance.CurLanguage));
		FontManagerConfig fonts = Resources.Load<FontManagerConfig>("FontManagerConfig");
		Assert.Equal("DynamicFont", fonts.FontPrefab.replacement.name);

		ScreenManager.Instance.ShowLiveEventOverviewPopup();
		Engine.Advance(1f);
		const string overview = "UI Root/Immediate/LiveEventOverviewScreen/";
		Assert.Equal(("Participez aux courses de la saison pour gagner des jetons.", "SUIVANT"), (TestGame.Label(overview + "Tip"), TestGame.Label(overview + "NextButton/Label")));
		Assert.False(Engine.Tap(overview + "PrevArrow"));
		TestGame.Tap(overview + "NextArrow");
		TestGame.Tap(overview + "NextButton");
		Assert.Equal(("Gagnez la grande course de la saison pour remporter le grand prix !", "C'EST PARTI !"), (TestGame.Label(overview + "Tip"), TestGame.Label(overview + "NextButton/Label")));
		Assert.NotNull(Engine.FindPath(overview + "Pages/Page3"));
		Assert.Null(Engine.FindPath(overview + "Pages/Page1"));
		selector.OnArrowLeft();
		Assert.Equal("BitmapFont", fonts.FontPrefab.replacement.name);
		TestGame.Tap(overview + "NextButton");
		Assert.Null(Engine.FindPath("UI Root/Immediate/LiveEventOverviewScreen"));
	}
}
