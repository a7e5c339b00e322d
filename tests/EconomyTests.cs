/*
 * Checks the game's currencies and purchases from the player's side: the shop, the bonus wheel,
 * offer codes, energy refill, crown mystery boxes, horse upgrades, balance checks and the HUD's
 * sale button. Each test starts from ReturningPlayer, which boots, edits and saves a user, then
 * boots again on the same folder so the state comes back through the save. Time is moved with
 * UnbiasedTime.Offset for game clocks and Engine.Advance for frames. Server data is changed by
 * editing a parsed copy of BaseDynamicData.json and serving its sections through
 * GameServerStandIn.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using PhotoFinish.Storage;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a fresh instance for each test and disposes it afterwards, so Dispose runs after
/// every test.
/// </summary>
public class EconomyTests : IDisposable
{
	/// <summary>
	/// Screens holds the screen stack, Immediate the screens opened over it, and Mini the small
	/// confirmation popup's container.
	/// </summary>
	const string Screens = "UI Root/Screens/";
	const string Immediate = "UI Root/Immediate/";
	const string Mini = "UI Root/Popups/PopupMini(Clone)/Container/";

	public void Dispose()
	{
		// Tests shift the game clock forward, and this sets it back so no later test starts with
		// that shift.
		UnbiasedTime.Offset = TimeSpan.Zero;
	}

	/// <summary>A player past the tutorial set up by setup, saved, and the game started again as they come back.</summary>
	static User ReturningPlayer(Action<User> setup = null)
	{
		// The tutorial flags are set here so the second boot lands past the tutorial. setup then
		// changes anything else before the save.
		string data = TestGame.Boot();
		User user = UserDataManager.Instance.userData;
		user.isNewUser = false;
		user.age = 30;
		user.ftuePhaseIndex = 1;
		if (setup != null) setup(user);
		PersistentData.SetDirty();
		// The advance runs frames after the data is marked dirty so the changes are on disk before
		// the restart.
		Engine.Advance(1f);
		TestGame.Boot(data);
		// This is read again after the restart, so callers assert on the user object the restarted
		// game works with.
		return UserDataManager.Instance.userData;
	}

	[Fact]
	public void TheShopListsItsTagsItemsAndAnUnpaidPurchaseShowsTheFailureAndGrantsNothing()
	{
		User user = ReturningPlayer();
		TestGame.Tap(Screens + "HUD/Container/AddCash");
		string shop = Immediate + "IAPScreen/Scroll/Buttons/";
		// Opened from the HUD's cash button, the shop lists cash packs and no horseshoe pack.
		Assert.Equal("Bag of Bucks", TestGame.Label(shop + "Btn_iap.cash.medium/Title"));
		Assert.Equal("$9.99", TestGame.Label(shop + "Btn_iap.cash.medium/Buy/Price"));
		Assert.Null(Engine.FindPath(shop + "Btn_iap.premium.small"));

		TestGame.Tap(shop + "Btn_iap.cash.medium/Buy");
		Assert.Equal("Buy Bag of Bucks?", TestGame.Label(Mini + "Body"));
		TestGame.Tap(Mini + "ButtonOne");
		Assert.StartsWith("Purchase failed.", TestGame.Label(Mini + "Body"));
		Assert.Equal(0u, user.cash);
		Assert.NotNull(Engine.FindPath(Immediate + "IAPScreen"));

		// A player without an identity has no offer wall, wherever the data places its button, and a
		// list with no items and no offer wall shows empty.
		string dir = TestGame.NewDataDir();
		// NewDataDir gives a fresh folder, and the identity file is written into it before boot.
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "cognito-identity"), "");
		JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Program.Root(), "Assets/Resources/Data/BaseDynamicData.json")));
		// A placement value of 2 puts the offer-wall button in the cash list, which tests that the
		// missing identity hides it anyway.
		data["runtime_vars"]["tapjoyButtonPlacementCash"] = 2;
		// Removing each JProperty through Parent drops the key itself, leaving the horseshoe list
		// with no items.
		foreach (string pack in new[] { "premium_small", "premium_medium", "premium_large" }) data["iap_data"][pack].Parent.Remove();
		GameServerStandIn server = new GameServerStandIn();
		server.DynamicData["runtime_vars"] = data["runtime_vars"];
		server.DynamicData["iap_data"] = data["iap_data"];
		// This boot reads from the new folder and this server, with no saved progress.
		TestGame.Boot(dir, server);
		ScreenManager.Instance.ShowBuyCashScreen();
		Engine.Advance(1f);
		Assert.NotNull(Engine.FindPath(shop + "Btn_iap.cash.medium"));
		Assert.Null(Engine.FindPath(shop + "TapjoyButton(Clone)"));
		// The other list opens with no horseshoe items and no offer wall, and only its title is
		// checked.
		TestGame.Tap(Immediate + "IAPScreen/BuyOtherButton");
		Assert.Equal("BUY HORSESHOES", TestGame.Label(Immediate + "IAPScreen/Title"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheWheelOpensWhileAFreeSpinIsHeldAndCreditsTheSliceTimesTheLoyaltyMultiplierWhichARestartKeeps()
	{
		// One free spin puts the wheel up on return, and nine consecutive days set the loyalty
		// shown.
		User user = ReturningPlayer(u => { u.freeSpins = 1; u.consecutiveDaysPlayed = 9; });
		string wheel = Screens + "WheelSpinScreen/";
		Assert.Equal("1", TestGame.Label(wheel + "TapToSpin/FreeSpins"));
		// A fixed seed makes the wheel stop on the same slice each run, here the 300 slice.
		UnityEngine.Random.InitState(2);
		TestGame.Tap(wheel + "SpinArea");
		// Seven simulated seconds let the spin finish and the prize panel show.
		Engine.Advance(7f);
		Assert.Equal(0, user.freeSpins);
		Assert.Equal("Day 8", TestGame.Label(wheel + "Prize/Days/Day/Label"));
		Assert.Equal("1.03x", TestGame.Label(wheel + "Prize/Loyalty"));
		Assert.Equal("300", TestGame.Label(wheel + "Prize/Won"));
		// The reward is the slice times the loyalty multiplier: 300 × 1.03 = 309.
		Assert.Equal("309", TestGame.Label(wheel + "Prize/Reward"));
		TestGame.Tap(wheel + "Prize/CollectButton");
		Assert.Equal(309u, user.cash);

		// After the restart the spin stays used and the 309 stays credited, so the wheel does not
		// open again.
		TestGame.Boot(Application.persistentDataPath);
		Assert.Equal((309u, 0), (UserDataManager.Instance.userData.cash, UserDataManager.Instance.userData.freeSpins));
		Assert.Null(Engine.FindPath(Screens + "WheelSpinScreen"));
	}

	[Fact]
	public void AnOfferCodeGrantsTenHorseshoesOnceWhichARestartKeepsAndUnknownUsedOrEmptyCodesGrantNothing()
	{
		User user = ReturningPlayer();
		TestGame.Tap(Screens + "MainMenuScreen/FreeHorseshoesButton");
		TestGame.Tap(Immediate + "FreeHorseshoesScreen/PromoCodeButton");
		string popup = "UI Root/Popups/PopupOfferCode(Clone)/Container/";
		// Apply with an empty input grants nothing.
		TestGame.Tap(popup + "ApplyButton");
		Assert.Equal(0, user.premium);
		TestGame.Type(popup + "CodeInput", "NOSUCHCODE");
		TestGame.Tap(popup + "ApplyButton");
		Assert.Equal("That code is not valid.", TestGame.Label(popup + "Status"));
		// The lowercase code is accepted, grants 10 horseshoes and closes the popup.
		TestGame.Type(popup + "CodeInput", "freeshoes10");
		TestGame.Tap(popup + "ApplyButton");
		Assert.Equal(10, user.premium);
		Assert.Null(Engine.FindPath(popup));

		TestGame.Boot(Application.persistentDataPath);
		ScreenManager.Instance.ShowOfferCodePopup();
		Engine.Advance(1f);
		// The uppercase form is reported as already used, so codes match without regard to case,
		// and nothing more is granted.
		TestGame.Type(popup + "CodeInput", "FREESHOES10");
		TestGame.Tap(popup + "ApplyButton");
		Assert.Equal("That code has already been used.", TestGame.Label(popup + "Status"));
		Assert.Equal(10, UserDataManager.Instance.userData.premium);
	}

	[Fact]
	public void EnergyRefillsOnePointPerRechargeIntervalUpToTheCapAndTheHudCountsDownToTheNextPointBelowIt()
	{
		User user = ReturningPlayer(u => { u.energy = 5; u.lastEnergyFill = TTDateTime.Now; });
		// A fill just now with 5 of 10 points shows a countdown of 9m 5x s, pointing to a
		// ten-minute interval. The dot in each pattern takes any seconds digit.
		Assert.Matches("^9m 5.s$", TestGame.Label(Screens + "HUD/Container/Energy/Time"));
		// 25 minutes is two intervals plus five minutes: 5 + 2 = 7 points, with about 4m 5x s left
		// to the next.
		UnbiasedTime.Offset = TimeSpan.FromMinutes(25);
		Engine.Advance(1.5f);
		Assert.Equal("7", TestGame.Label(Screens + "HUD/Container/Energy"));
		Assert.Matches("^4m 5.s$", TestGame.Label(Screens + "HUD/Container/Energy/Time"));
		// Two hours is well over the five intervals needed, so energy stops at the cap of 10 and
		// the countdown is removed.
		UnbiasedTime.Offset = TimeSpan.FromHours(2);
		Engine.Advance(1.5f);
		Assert.Equal("10", TestGame.Label(Screens + "HUD/Container/Energy"));
		Assert.Null(Engine.FindPath(Screens + "HUD/Container/Energy/Time"));

		// A recharge interval longer than ten minutes counts down from itself and still refills.
		TTRuntime.Instance.Variables.minBetweenEnergyRecharge = 15;
		(user.energy, user.lastEnergyFill) = (5, TTDateTime.Now);
		// With 15-minute intervals the countdown starts at 14m 5x s. 16 minutes later one interval
		// has passed, giving 6.
		Engine.Advance(1.5f);
		Assert.Matches("^14m 5.s$", TestGame.Label(Screens + "HUD/Container/Energy/Time"));
		UnbiasedTime.Offset += TimeSpan.FromMinutes(16);
		Engine.Advance(1.5f);
		Assert.Equal("6", TestGame.Label(Screens + "HUD/Container/Energy"));
	}

	[Fact]
	public void TenCrownsAndAnEndedCooldownOpenAMysteryBoxWhoseRewardsAreShownCreditedAndKeptAfterARestart()
	{
		// A claim 23 hours and 1 minute ago leaves "Available in" 59:00 or just under, pointing to
		// a 24-hour cooldown. The popup offers no claim yet.
		User user = ReturningPlayer(u => { u.raceCrowns = 10; u.lastCrownBoxClaimDate = TTDateTime.Now.AddHours(-23).AddMinutes(-1); });
		string bar = Screens + "HUD/Container/CrownBar/";
		TestGame.Tap(Screens + "HUD/Container/CrownBar");
		string speedup = "UI Root/Popups/MysteryBoxSpeedupPopup(Clone)/";
		Assert.Matches("^Available in (58:5.|59:00)$", TestGame.Label(speedup + "Countdown/Time"));
		Assert.Null(Engine.FindPath(speedup + "ClaimButton"));
		TestGame.Tap(speedup + "CloseButton");

		// Two hours later the cooldown has ended, and the tenth crown shows on the bar.
		UnbiasedTime.Offset = TimeSpan.FromHours(2);
		Engine.Advance(1.5f);
		Assert.NotNull(Engine.FindPath(bar + "Crowns/Crown10"));
		// Boxes of weight 0 in the data, after others of their class, are never picked and stop no other.
		StaticGameData data = Resources.Load<StaticGameData>("StaticGameData");
		// Each appended row ends its tilde-separated fields with a weight of 0, one row each for
		// basic, silver and gold.
		data.MYSTERYBOX_DATA = new TextAsset(data.MYSTERYBOX_DATA.text + "\nbasic_none~basic~1~Cash01~~~0~~\nsilver_none~silver~1~Cash02~~~0~~\ngold_none~gold~1~Cash03~~~0~~");
		new GameObject("MysteryBoxManager").AddComponent<MysteryBoxManager>();
		Engine.Advance(0.1f);
		TestGame.Tap(Screens + "HUD/Container/CrownBar");
		string box = "UI Root/Popups/PopupMysteryBox(Clone)/";
		Engine.Advance(1f);
		TestGame.Tap(box + "TapArea");
		int cash = 0, premium = 0;
		// The loop taps through each reward until the popup is gone. It adds each shown amount to
		// horseshoes when titled FREE HORSESHOES, otherwise to cash, to compare with the balances
		// credited.
		while (Engine.FindPath(box) != null) {
			Engine.Advance(1f);
			// Amounts can carry thousands separators, so they are parsed with AllowThousands.
			int amount = int.Parse(TestGame.Label(box + "Box/Amount"), System.Globalization.NumberStyles.AllowThousands);
			if (TestGame.Label(box + "Box/Title") == "FREE HORSESHOES") premium += amount; else cash += amount;
			TestGame.Tap(box + "TapArea");
		}
		Assert.True(cash + premium > 0);
		Assert.Equal((uint)cash, user.cash);
		Assert.Equal(premium, user.premium);
		Assert.Equal(0, user.raceCrowns);
		// Claiming spends all ten crowns and starts a new cooldown in place of the claim button.
		Assert.NotNull(Engine.FindPath(bar + "Cooldown"));
		Assert.Null(Engine.FindPath(bar + "Claim"));

		TestGame.Boot(Application.persistentDataPath);
		user = UserDataManager.Instance.userData;
		Assert.Equal(((uint)cash, premium, 0), (user.cash, user.premium, user.raceCrowns));
		Assert.Null(Engine.FindPath(bar + "Claim"));
	}

	[Fact]
	public void UpgradesApplyAtOnceOrAfterTheirDeliveryTimeOrAtOnceForHorseshoes()
	{
		// 2000 cash covers the three cash-priced levels bought below.
		User user = ReturningPlayer(u => u.cash = 2000);
		Horse horse = UserHorseManager.GetHorseByTier(1);
		float speed = horse.attr1;
		// Upgrade data ending with a newline reads as without it.
		Assert.Equal("Speed Training", new UpgradeManager(GameData.GetUpgradeData() + "\n").GetUpgrade(1, "1", 1).name);
		// Giving level 1 of category "2" a seasonal cost of 5 makes it token-priced for the icon
		// check.
		UpgradeManager.Instance.GetUpgrade(1, "2", 1).cost_seasonal = 5;
		ScreenManager.Instance.InitializeNewScreen(global::Screens.SCREEN_UPGRADES);
		Engine.Advance(1f);
		string screen = Screens + "UpgradesScreen/";
		// A token-priced upgrade shows the token icon, and the next cash-priced one the cash icon.
		TestGame.Tap(screen + "Scroll/Upgrade02");
		Assert.Equal("TokenIcon", Engine.FindPath(screen + "CashButton/Icon").GetComponent<UISprite>().spriteName);
		TestGame.Tap(screen + "Scroll/Upgrade01");
		Assert.Equal(Helpers.IconCashSpriteName, Engine.FindPath(screen + "CashButton/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Speed Training", TestGame.Label(screen + "Title"));
		Assert.Equal("Level 1", TestGame.Label(screen + "Level"));
		Assert.Equal("200", TestGame.Label(screen + "CashButton/Cost"));
		// Level 1 costs 200 and applies at once: cash 2000 → 1800 and speed +5.
		TestGame.Tap(screen + "CashButton");
		TestGame.Tap(Mini + "ButtonOne");
		Assert.Equal(speed + 5, horse.attr1);
		Assert.Equal(1800u, user.cash);
		Assert.Equal("Level 2", TestGame.Label(screen + "Level"));

		string popup = "UI Root/Popups/Popup(Clone)/Container/";
		TestGame.Tap(screen + "CashButton");
		// The second level costs 400 (1800 → 1400) and goes on a delivery timer, so speed is
		// unchanged and the targeted offer opens.
		TestGame.Tap(popup + "ButtonTwo");
		Assert.Equal(1400u, user.cash);
		Assert.Equal(speed + 5, horse.attr1);
		Assert.Equal("Handful of Horseshoes", TestGame.Label(Immediate + "TargetedOfferScreen/Title"));
		Engine.Advance(1f);
		TestGame.Tap(Immediate + "TargetedOfferScreen/CloseButton");
		TestGame.Tap(Immediate + "TargetedOfferScreen/ConfirmExit/Container/LeaveButton");
		// With 5 horseshoes the one-horseshoe speedup finishes the delivery at once: 5 → 4, and
		// speed reaches +15.
		user.premium = 5;
		Assert.Equal("1", TestGame.Label(screen + "SpeedupButton/Cost"));
		TestGame.Tap(screen + "SpeedupButton");
		TestGame.Tap(Mini + "ButtonOne");
		Assert.Equal(speed + 15, horse.attr1);
		Assert.Equal(4, user.premium);
		TestGame.Tap(Mini + "ButtonOne");

		TestGame.Tap(screen + "CashButton");
		TestGame.Tap(popup + "ButtonTwo");
		// The third level completes on its own once 16 minutes have passed, bringing speed to +30
		// with a COMPLETED popup.
		UnbiasedTime.Offset = TimeSpan.FromMinutes(16);
		Engine.Advance(1.5f);
		Assert.Equal(speed + 30, horse.attr1);
		Assert.Equal("COMPLETED", TestGame.Label(popup + "Title"));

		// Every upgrade maxed is every level 10 bought, not merely reached.
		foreach (string category in UpgradeManager.Instance.GetUpgradesList(1)) horse.SetNextUpgradeLevel(category, category == "1" ? 9 : 10);
		// Category "1" reaches level 10 by buying, but the others were only set to 10, so the
		// achievement stays 0. Advancing every category afterwards sets it to 1.
		UpgradeManager.Instance.AdvanceUpgradeLevel(1, "1");
		Assert.Equal(0, PlayerPrefs.GetInt("achievement.ach_maxupgrade"));
		foreach (string category in UpgradeManager.Instance.GetUpgradesList(1)) UpgradeManager.Instance.AdvanceUpgradeLevel(1, category);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement.ach_maxupgrade"));
	}

	[Fact]
	public void ATimedUpgradeThatFinishedWhileTheGameWasClosedCompletesAtStart()
	{
		float speed = 0;
		ReturningPlayer(u => {
			speed = UserHorseManager.GetHorseByTier(1).attr1;
			// The upgrade is begun before the save, and the three-minute shift stays in place
			// through the restart, so its delivery time has passed when the game starts again.
			UpgradeManager.BeginUpgrade(UpgradeManager.Instance.GetNextUpgrade(1, "1"));
			UnbiasedTime.Offset = TimeSpan.FromMinutes(3);
		});
		Assert.False(UpgradeManager.IsUpgradeInProgress(1, "1"));
		Assert.Equal(speed + 5, UserHorseManager.GetHorseByTier(1).attr1);
		// Completing level 1 adds 5 speed and moves the next level to 2.
		Assert.Equal(2, UserHorseManager.GetHorseByTier(1).GetNextUpgradeLevel("1"));
	}

	[Fact]
	public void ABalanceCheckConfirmsAndDeductsOrShowsTheInsufficientPopupWhoseShopButtonOpensTheShop()
	{
		User user = ReturningPlayer(u => u.premium = 60);
		Action spend = () => ResourceManager.Instance.DeductPremium(50);
		// With 60 horseshoes the 50 check shows a confirmation. Its YES runs the callback, leaving
		// 10.
		ResourceManager.Instance.DoBalanceCheckWithCallbacks(ResourceManager.Currency.Premium, 50, "GOLDEN WHIP", spend);
		Engine.Advance(1f);
		Assert.Equal("Buy GOLDEN WHIP for 50 horseshoes?", TestGame.Label(Mini + "Body"));
		TestGame.Tap(Mini + "ButtonOne");
		Assert.Equal(10, user.premium);

		// With only 10 the same check opens the larger insufficient popup, whose first button
		// opens the horseshoe shop without spending.
		ResourceManager.Instance.DoBalanceCheckWithCallbacks(ResourceManager.Currency.Premium, 50, "GOLDEN WHIP", spend);
		Engine.Advance(1f);
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/ButtonOne");
		Assert.NotNull(Engine.FindPath(Immediate + "IAPScreen/Scroll/Buttons/Btn_iap.premium.small"));
		Assert.Equal(10, user.premium);
	}

	[Fact]
	public void TheSaleButtonTakesTurnsBetweenTheHudBundleWithItsInterstitialAndTheCountedDownFirstTimeOfferAndTheTargetedOfferCountsDownToItsExitConfirmation()
	{
		ReturningPlayer();
		// Bundles that came in with the data after the HUD's first look fetch their images at its next.
		TTBundleManager.Instance.GetMyActiveBundles();
		// AwaitWeb lets the image fetches finish. The WWW stub names its blank texture after the
		// URL, so the image name below is the fetched address.
		Program.AwaitWeb();
		string sale = Screens + "HUD/Container/SaleButton/";
		Assert.Equal("Champion Bundle", TestGame.Label(sale + "Title"));
		TestGame.Tap(Screens + "HUD/Container/SaleButton");
		string interstitial = "UI Root/Popups/PopupInterstitial(Clone)/Container/";
		Assert.Equal("$7.99", TestGame.Label(interstitial + "BuyButton/Price"));
		Assert.Equal(TestGame.Server.Url + "/images/champion_bundle.png", Engine.FindPath(interstitial + "Image").GetComponent<UITexture>().mainTexture.name);
		Assert.Null(Engine.FindPath(interstitial + "Backing"));
		TestGame.Tap(interstitial + "BuyButton");
		Assert.Equal("Buy Champion Bundle?", TestGame.Label(Mini + "Body"));
		// Tapping the scrim dismisses the confirmation without buying.
		TestGame.Tap("UI Root/Popups/PopupMini(Clone)/Scrim");
		TestGame.Tap(interstitial + "CloseButton");
		Assert.Null(Engine.FindPath(interstitial));

		// After 14 seconds the sale button has turned to the first-time offer, which counts down
		// from about 24 hours.
		Engine.Advance(14f);
		Assert.Equal("STARTING OUT CASH PACK", TestGame.Label(sale + "Title"));
		Assert.StartsWith("Expires in 23:59:", TestGame.Label(sale + "Time"));
		TestGame.Tap(Screens + "HUD/Container/SaleButton");
		Assert.Equal("Starter Bundle", TestGame.Label(Immediate + "IAPScreen/Scroll/Buttons/Btn_iap.bundle.starter/Title"));
		Assert.Equal("40% DISCOUNT", TestGame.Label(Immediate + "IAPScreen/Scroll/Buttons/Btn_iap.bundle.starter/Discount"));
		TestGame.Tap(Immediate + "IAPScreen/CloseButton");

		ScreenManager.Instance.ShowTargetedOfferScreen();
		string offer = Immediate + "TargetedOfferScreen/";
		Engine.Advance(1f);
		Assert.Equal("Handful of Horseshoes", TestGame.Label(offer + "Title"));
		// The targeted offer runs for about 60 seconds. Once it has run out, its exit confirmation
		// is showing and Leave closes the screen.
		Assert.Matches("^Expires in 5[89] seconds$", TestGame.Label(offer + "Countdown/Time"));
		Engine.Advance(60f);
		TestGame.Tap(offer + "ConfirmExit/Container/LeaveButton");
		Assert.Null(Engine.FindPath(offer));

		// Data that no longer tags the bundle for the HUD leaves its turn drawn from the bundle it came with.
		Action<string> awaitSale = title => {
			// At most 16 one-second steps are taken for the title to come round, then the
			// assertion fails if it has not.
			for (int i = 0; i < 16 && TestGame.Label(sale + "Title") != title; i++) Engine.Advance(1f);
			Assert.Equal(title, TestGame.Label(sale + "Title"));
		};
		JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Program.Root(), "Assets/Resources/Data/BaseDynamicData.json")));
		data["iap_data"]["champion_bundle"]["tags"] = new JArray("interstitial");
		TestGame.Server.DynamicData["iap_data"] = data["iap_data"];
		TTDynamicData.LoadDynamicDataFromWeb();
		Program.AwaitWeb();
		awaitSale("STARTING OUT CASH PACK");
		awaitSale("Champion Bundle");
		// Bought while it shows, last in turn, the bundle leaves the first-time offer showing.
		TestGame.Tap(Screens + "HUD/Container/SaleButton");
		// Purchases of this product now succeed, so buying brings a reward popup, and the sale
		// button goes back to the first-time offer.
		Billing.Store.SetPurchaseSucceeds("iap.bundle.champion");
		TestGame.Tap(interstitial + "BuyButton");
		TestGame.Tap(Mini + "ButtonOne");
		TestGame.Tap("UI Root/Popups/RewardPopup(Clone)/Container/ButtonOne");
		awaitSale("STARTING OUT CASH PACK");
	}
}
