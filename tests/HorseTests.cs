/*
 * Drives the horse side of the game through its UI: the first-run appearance screen, coat
 * purchases, the stable and horse select screens, breeding and raising a foal, sharing, the
 * post-race rival offer and golden tack. Every step is a tap or typed text on an object path under
 * the UI root, so renaming an object in a prefab breaks the path strings here. ToAppearance and
 * ToStable build a new guest player step by step. TestGame.Boot given the directory of an earlier
 * boot restarts the game on that player's saved data.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class HorseTests
{
	const string Screens = "UI Root/Screens/";
	const string Appearance = Screens + "HorseAppearanceScreen/";
	/// <summary>
	/// Confirmations and error messages open in this cloned mini popup, and Close taps its first
	/// button.
	/// </summary>
	const string Popup = "UI Root/Popups/PopupMini(Clone)/Container/";

	/// <summary>A new adult player as far as horse appearance.</summary>
	static string ToAppearance()
	{
		// Boot returns the directory of the new player's data, which callers pass back to Boot to
		// restart as the same player.
		string dir = TestGame.Boot();
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "30");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		return dir;
	}

	/// <summary>A new player through appearance and the share screen to the stable.</summary>
	static User ToStable()
	{
		ToAppearance();
		TestGame.Tap(Appearance + "Right/ContinueButton");
		TestGame.Tap(Screens + "ShareScreen/ExitButton");
		TestGame.Tap(Screens + "MainMenuScreen/StableButton");
		// This is the live user record, so a test can set cash or horseshoes on it and the next
		// tap sees the change.
		return UserDataManager.Instance.userData;
	}

	static void Close(string popup)
	{
		TestGame.Tap(popup + "ButtonOne");
	}

	[Fact]
	public void TheAppearanceSavesPicksAndNamesOnlyWhenEveryNameIsValidAndAReturningPlayerReachesTheMainMenu()
	{
		string dir = ToAppearance();
		TestGame.Tap(Appearance + "Right/TeamColorButton");
		TestGame.Tap(Appearance + "TeamColors/Color_GreenRed");
		TestGame.Tap(Appearance + "Right/HorseColorButton");
		TestGame.Tap(Appearance + "HorseColors/HorseColor_Gray");
		// A name of only a space counts as no name. Continuing brings up the naming prompt and
		// leaves the horse's earlier name in place.
		TestGame.Type(Appearance + "Right/HorseName", " ");
		TestGame.Tap(Appearance + "Right/ContinueButton");
		Assert.Equal("Please name your horse.", TestGame.Label(Popup + "Body"));
		Close(Popup);
		Assert.NotEqual(" ", UserHorseManager.GetActiveHorse().name);

		TestGame.Type(Appearance + "Right/HorseName", "Dobbin");
		TestGame.Type(Appearance + "Right/JockeyName", "Sam");
		TestGame.Tap(Appearance + "Right/ContinueButton");
		Horse horse = UserHorseManager.GetActiveHorse();
		// Picks are stored under prefixed keys: the GreenRed team colour becomes Shirt_GreenRed
		// and the Gray horse colour becomes Horse_Gray.
		Assert.Equal(("Dobbin", "Sam", "Shirt_GreenRed", "Horse_Gray"), (horse.name, horse.jockeyname, horse.jockeycolor, horse.horsecolor));
		Assert.NotNull(Engine.FindPath(Screens + "ShareScreen"));

		// Booting from the same directory skips the intro for the returning player and loads the
		// saved horse.
		TestGame.Boot(dir);
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
		Assert.Equal("Dobbin", UserHorseManager.GetActiveHorse().name);

		// A saved horse whose record lacks an upgrade loads with that upgrade at its first level.
		HorseRecord saved = UserHorseManager.GetActiveHorse().GenerateRecord();
		string upgrade = UpgradeManager.Instance.GetUpgradesList(1)[0];
		saved.upgradeLevelIndexes.Remove(upgrade);
		Assert.Equal(1, new Horse(1).InitializeFromRecord(saved).GetNextUpgradeLevel(upgrade));
	}

	[Fact]
	public void APremiumCoatIsUnlockedWithHorseshoesWhileTheBoughtCoatStaysLockedWhenTheStoreIsUnpaid()
	{
		ToAppearance();
		User user = UserDataManager.Instance.userData;
		TestGame.Tap(Appearance + "Right/HorseColorButton");
		TestGame.Tap(Appearance + "HorseColors/HorseColor_Zebra");
		// Tapping the Zebra coat opens a first-time popup and then a confirmation. The payment is
		// not made, so nothing is added to purchasedHorseTextures and the lock stays shown.
		TestGame.Tap("UI Root/Popups/PopupFTUE(Clone)/Container/ButtonOne");
		Close(Popup);
		Assert.Equal("Purchase failed. The payment was not made.", TestGame.Label(Popup + "Body"));
		Close(Popup);
		Assert.Empty(user.purchasedHorseTextures);
		Assert.True(Engine.FindPath(Appearance + "HorseColors/HorseColor_Zebra/Lock").activeSelf);

		// 30 horseshoes against an unlock that costs 25 leaves 5, as asserted below.
		user.premium = 30;
		TestGame.Tap(Appearance + "Right/BreedingUnlocksButton");
		TestGame.Tap(Appearance + "HorseSwatchPanel/Patterns/Swatch(Clone)#2");
		Assert.Equal("UNLOCK APPALOOSA?", TestGame.Label(Appearance + "HorseSwatchPanel/ConfirmButton/Header"));
		TestGame.Tap(Appearance + "HorseSwatchPanel/ConfirmButton");
		Close(Popup);
		Assert.Equal(5, user.premium);
		Assert.Contains("Horse_Appaloosa", user.unlockedHorseTextures);
		// FindPath also finds inactive objects (the Lock check above reads activeSelf). A null
		// here therefore means the Locked child no longer exists, not merely that it is hidden.
		Assert.Null(Engine.FindPath(Appearance + "HorseSwatchPanel/Patterns/Swatch(Clone)#2/Locked"));
	}

	[Fact]
	public void TheStableStepsThroughTheTiersAndHorseSelectShowsThePlayersOwnHorseAndTheTappedOrCentredHorsesValue()
	{
		ToStable();
		const string Stable = Screens + "MyStableScreen/Panel/";
		// One tuple checks the name, tier label and lock together: tier 1 shows the player's
		// horse, unlocked.
		Assert.Equal((UserHorseManager.GetActiveHorse().name, "TIER 1", false), (TestGame.Label(Stable + "Horse"), TestGame.Label(Stable + "Tier"), Engine.FindPath(Stable + "Lock") != null));
		Assert.Equal("Races: 0", TestGame.Label(Stable + "Stats/Races"));
		TestGame.Tap(Stable + "RightButton");
		// Tier 2 has no horse yet, so its name reads TBD and it carries a lock.
		Assert.Equal(("TBD", "TIER 2", true), (TestGame.Label(Stable + "Horse"), TestGame.Label(Stable + "Tier"), Engine.FindPath(Stable + "Lock") != null));
		TestGame.Tap(Stable + "LeftButton");
		// Two steps left from tier 2 pass tier 1 and land on the SPECIAL page.
		TestGame.Tap(Stable + "LeftButton");
		Assert.Equal("SPECIAL", TestGame.Label(Stable + "Tier"));

		// Starts are set directly so the select screen has distinct values to show: 3 for the
		// active horse and 1 for tier 2.
		UserHorseManager.GetActiveHorse().stats.starts = 3;
		UserHorseManager.GetHorseByTier(2).stats.starts = 1;
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		TestGame.Tap(Screens + "MainMenuScreen/HorsesButton");
		const string Select = Screens + "HorseSelectScreen/";
		Assert.Equal((UserHorseManager.GetActiveHorse().name, "TIER 1", "Starts: 3"), (TestGame.Label(Select + "Scroll/Grid/Horse1/Name"), TestGame.Label(Select + "Scroll/Grid/Horse1/Tier"), TestGame.Label(Select + "Starts")));
		TestGame.Tap(Select + "Scroll/Grid/Horse2");
		// The value label uses currency format with no decimals ("C0") and is computed here from
		// the same horse, so it follows the culture of the machine running the test.
		Assert.Equal(("Starts: 1", "Overall Value: " + UserHorseManager.GetHorseByTier(2).GetHorseValue().ToString("C0")), (TestGame.Label(Select + "Starts"), TestGame.Label(Select + "HorseValue")));
		// Centring the grid on Horse1 without a tap must switch the details back to 3 starts. This
		// shows the details follow the centred child as well as taps.
		Engine.FindPath(Select + "Scroll/Grid").GetComponent<UICenterOnChild>().CenterOn(Engine.FindPath(Select + "Scroll/Grid/Horse1").transform);
		Assert.Equal("Starts: 3", TestGame.Label(Select + "Starts"));
	}

	/// <summary>From the stable, breeds a standard foal of tier 2 and names it Sunny.</summary>
	static void BreedAFoal(User user)
	{
		const string Breeding = Screens + "HorseBreedingScreen/";
		TestGame.Tap(Screens + "MyStableScreen/Panel/BreedingButton");
		Engine.Advance(5f);
		Assert.Equal(new[] { "3,000", "20", "35" }, new[] { "Standard", "Premium", "Hybrid" }.Select(o => TestGame.Label(Breeding + "Select/" + o + "/Cost")));
		// Regenerating spends the 2 horseshoes the caller gives the player, leaving premium at 0.
		TestGame.Tap(Breeding + "Select/RegenerateButton");
		Close(Popup);
		Engine.Advance(5f);
		Assert.Equal(0, user.premium);
		// With no cash, the Standard foal is refused after its confirmation. The refusal comes in
		// a different popup, closed by its own CloseButton.
		TestGame.Tap(Breeding + "Select/Standard");
		Close(Popup);
		Assert.Equal("You need more horse bucks to buy this horse.", TestGame.Label("UI Root/Popups/Popup(Clone)/Container/Body"));
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/CloseButton");
		// Exactly 3,000 cash buys the Standard foal and leaves 0, which the caller checks.
		user.cash = 3000;
		TestGame.Tap(Breeding + "Select/Standard");
		Close(Popup);
		Engine.Advance(30f);
		Assert.Equal("TIER 2 STANDARD FOAL", TestGame.Label(Breeding + "Final/Level"));
		TestGame.Type(Breeding + "Final/Name", "Sunny");
		TestGame.Tap(Breeding + "Final/FinalizeButton");
	}

	[Fact]
	public void BreedingOffersThreeFoalsOfTheNextTierRegeneratesThemAndSellsOneOnlyForItsPrice()
	{
		User user = ToStable();
		user.premium = 2;
		// Tier data that ends with a newline gives the same offers.
		StaticGameData data = Resources.Load<StaticGameData>("StaticGameData");
		data.HORSE_DATA = new TextAsset(data.HORSE_DATA.text + "\n");
		// Instance is cleared before Initialize so the manager is built again from the altered
		// HORSE_DATA, not kept from the boot.
		HorseTypeManager.Instance = null;
		HorseTypeManager.Initialize();
		BreedAFoal(user);
		Horse foal = UserHorseManager.GetHorseByTier(2);
		// The literal 0u matches the uint cash field; an int literal would make the two tuples
		// differ in type.
		Assert.Equal(("Sunny", Horse.LifeStage.FOAL, 0u), (foal.name, foal.lifeStage, user.cash));
		Assert.NotNull(Engine.FindPath(Screens + "FoalHomeScreen"));

		// The foal grows up while its home screen counts down; the next readiness check finds no foal and the game runs on.
		FoalManager.Instance.GraduateFoalToAdult();
		TestGame.Tap(Screens + "FoalHomeScreen/Trainings/Training01");
		// The tap runs on a background thread joined with a 30-second timeout, so a hang in the
		// game loop fails the test instead of blocking the run. IsBackground lets the process exit
		// even if the thread never returns.
		Thread scrimTap = new Thread(() => { Engine.Tap(Screens + "FoalHomeScreen/Poppit/Scrim"); Engine.Advance(2f); }) { IsBackground = true };
		scrimTap.Start();
		Assert.True(scrimTap.Join(30000), "the game froze");
	}

	[Fact]
	public void AFoalTrainsSpeedsUpClaimsItsPointsAndGrowsUpToRace()
	{
		string dir = ToAppearance();
		Horse offer = HorseTypeManager.Instance.GetHorseFromKey("2Standard");
		// Every minimum attribute of the tier 2 Standard offer is raised to 200 before breeding.
		// SetNextTierHorse stores the foal before Continue saves the player, so the restart finds
		// it.
		offer.minAttr1 = offer.minAttr2 = offer.minAttr3 = offer.minAttr4 = 200;
		offer.tier = 2;
		Horse foal = HorseTypeManager.Instance.GetNewBredHorse(offer, UserHorseManager.GetActiveHorse());
		UserHorseManager.SetNextTierHorse(foal);
		TestGame.Tap(Appearance + "Right/ContinueButton");
		TestGame.Boot(dir);
		// After the restart a foal poppit opens first; tapping its container leads to the foal
		// home screen.
		TestGame.Tap("UI Root/Popups/FoalPoppit/Container");
		const string Foal = Screens + "FoalHomeScreen/";
		User user = UserDataManager.Instance.userData;
		foal = UserHorseManager.GetFoalIfExists();
		float speed = foal.attr1;
		TestGame.Tap(Foal + "Trainings/Training01");
		Assert.Equal("5:00", TestGame.Label(Foal + "Poppit/Box/StartButton/Time"));
		TestGame.Tap(Foal + "Poppit/Box/StartButton");
		Assert.NotNull(Engine.FindPath("UI Root/Immediate/TargetedOfferScreen/BuyButton")); // finishing it now costs more than the player has
		TestGame.Tap(Foal + "Trainings/Training01");
		// Finishing the training at once costs 1 horseshoe. With exactly 1, premium ends at 0,
		// attr1 gains 2 and no training is left in progress.
		Assert.Equal("1", TestGame.Label(Foal + "Poppit/Box/SpeedUpButton/Cost"));
		user.premium = 1;
		TestGame.Tap(Foal + "Poppit/Box/SpeedUpButton");
		Close(Popup);
		TestGame.Tap(Foal + "Trainings/Training01");
		Assert.Equal((0, speed + 2), (user.premium, foal.attr1));
		Assert.Null(FoalTrainingManager.GetInProgressTrainingActivity());

		// Taking 48 hours off the foal's time to adulthood lets FinalizeButton graduate it
		// straight away.
		FoalTrainingManager.Instance.ReduceAdultTime(foal, 48 * 3600);
		Engine.Advance(3f);
		UISprite adBacking = Engine.FindPath(Foal + "AdSpeedupButton").GetComponent<UISprite>();
		TestGame.Tap(Foal + "FinalizeButton");
		Engine.Advance(10f);
		Assert.Equal(Horse.LifeStage.ADULT, foal.lifeStage);
		Color pulse = adBacking.color; // the ad button's pulse ends with its screen
		// The colour is sampled after the screen is left and compared half a second later.
		Engine.Advance(0.5f);
		Assert.Equal(pulse, adBacking.color);
		TestGame.Tap(Screens + "FoalReadyToRaceScreen/ContinueButton");
		TestGame.Tap("UI Root/Popups/PopupFTUE(Clone)/Container/ButtonOne");
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
	}

	[Fact]
	public void ARequirementIconKeepsTheStateSetWhenItIsMade()
	{
		TestGame.StartEngine();
		GameObject icon = new GameObject("ReqIcon");
		// SetRequired is called while the icon is inactive and before any frame. After one frame,
		// the status and both children must still show the required state.
		icon.SetActive(false);
		ReqIconScript req = icon.AddComponent<ReqIconScript>();
		req.recommended = new GameObject("Recommended");
		req.required = new GameObject("Required");
		req.SetRequired();
		Engine.Frame();
		Assert.Equal(("required", true, false), (req.status, req.required.activeSelf, req.recommended.activeSelf));
	}

	[Fact]
	public void TheShareScreenHandsItsScreenshotToTheShareStandIn()
	{
		ToAppearance();
		TestGame.Tap(Appearance + "Right/ContinueButton");
		TestGame.Tap(Screens + "ShareScreen/ShareButton");
		// Exactly one item is shared, its image as wide as the screen, and the share screen stays
		// open afterwards.
		var shared = Assert.Single(TTNativeUtils.Instance.SharedMedia);
		Assert.Equal(("Meet my new racehorse!", Screen.width), (shared.text, shared.image.width));
		Assert.NotNull(Engine.FindPath(Screens + "ShareScreen/ShareButton"));
	}

	[Fact]
	public void APremiumRivalIsOfferedAfterTheRaceForThreeQuartersOfItsPriceAndTheTradeLeadsToTheMainMenu()
	{
		User user = TestGame.BootPastTutorial();
		TestGame.Tap(Screens + "MainMenuScreen/RaceButton");
		Random.InitState(1); // a roll that makes a rival premium
		TestGame.Tap(Screens + "MapScreen/CircuitButton");
		Engine.Advance(2f);
		Assert.Equal("Zebra", TestGame.Label(Screens + "RaceIntroScreen/Premium/Name"));
		TestGame.Tap(Screens + "RaceIntroScreen/Container/StartButton");
		Engine.Advance(3f);
		// Near-zero acceleration keeps the player's horse behind. The loop then advances in
		// half-second steps until the flow leaves the Race state.
		HorseManager.Instance.GetUserHorseController()._physics_acceleration = 0.01f;
		while (InGameFlowManager.Instance.GetState() == InGameFlowManager.FlowState.Race) Engine.Advance(0.5f);
		Engine.Advance(5f);
		TestGame.Tap(Screens + "RaceFinishBriefScreen/ContinueButton");
		Engine.Advance(6f);
		TestGame.Tap(Screens + "RaceFinishFullScreen/RightSide/ContinueButton");
		// 3,750 is three quarters of a 5,000 price, so trading with 4,000 cash leaves 250.
		Assert.Equal("3,750", TestGame.Label(Screens + "OneTimeHorseOfferScreen/TradeButton/Cost"));
		user.cash = 4000;
		TestGame.Tap(Screens + "OneTimeHorseOfferScreen/TradeButton");
		Close(Popup);
		Engine.Advance(6f);
		Assert.Equal((250u, "Horse_Zebra_White"), (user.cash, UserHorseManager.GetActiveHorse().horsecolor));
		TestGame.Tap(Screens + "HorseTradeCompleteScreen");
		Engine.Advance(2f);
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
	}

	[Fact]
	public void AnEarnedGoldenTackItemIsRefilledForFiftyHorseshoesAndTogglesTheGoldOnTheHorse()
	{
		User user = TestGame.BootPastTutorial(u => {
			TimedSeasonManager.CheckCompletedRaceIndexForAwards(50); // the 50th season race earns the saddle
			// The saddle is earned with 25 uses. Taking away 25 leaves it earned but empty, so its
			// Uses label reads 0 and it needs a refill.
			u.UpdateAwardItemUseCount("GOLDEN_SADDLE", -25);
		});
		TestGame.Tap(Screens + "MainMenuScreen/StableButton");
		TestGame.Tap(Screens + "MyStableScreen/Panel/AppearanceButton");
		Assert.Equal(("0/3 EQUIPPED", true), (TestGame.Label(Appearance + "Right/SpecialItemsButton/Total"), Engine.FindPath(Appearance + "Right/SpecialItemsButton/Notif") != null));
		TestGame.Tap(Appearance + "Right/SpecialItemsButton");
		// The whip is not earned, so tapping it only explains how to get it.
		TestGame.Tap(Appearance + "SpecialItemsPanel/Whip");
		Assert.Equal("Unlock Golden Tack by competing in Race Season!", TestGame.Label(Popup + "Body"));
		Close(Popup);

		const string Saddle = Appearance + "SpecialItemsPanel/Saddle/";
		Assert.Equal(("0", false), (TestGame.Label(Saddle + "Uses"), Engine.FindPath(Saddle + "Check") != null));
		user.premium = 60;
		TestGame.Tap(Saddle + "RefillButton");
		Close(Popup);
		// The refill takes 50 of the 60 horseshoes, restores 25 uses and equips the saddle, shown
		// by its Check.
		Assert.Equal((10, "25", true), (user.premium, TestGame.Label(Saddle + "Uses"), Engine.FindPath(Saddle + "Check") != null));
		Renderer horseSaddle = Engine.FindPath("Barn/Horse0/Saddle").GetComponent<Renderer>();
		// Because the refill equipped the saddle, the first tap unequips it and the horse wears
		// the plain material; the second tap brings GoldenSaddle back.
		TestGame.Tap(Appearance + "SpecialItemsPanel/Saddle");
		Assert.Equal("Saddle", horseSaddle.materials[0].name);
		TestGame.Tap(Appearance + "SpecialItemsPanel/Saddle");
		Assert.Equal("GoldenSaddle", horseSaddle.materials[0].name);
		TestGame.Tap(Appearance + "SpecialItemsPanel/CloseButton");
		// After closing, the equipped saddle is counted: 1 of 3.
		Assert.Equal("1/3 EQUIPPED", TestGame.Label(Appearance + "Right/SpecialItemsButton/Total"));
	}
}
