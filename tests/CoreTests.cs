/*
 * Drives the game end to end through its UI under xUnit. TestGame.Boot starts the game on a data
 * folder and returns that folder, and booting again with it restarts on the saved state. Taps,
 * typed text and keys go in through TestGame and Engine, and Engine.Advance runs simulated seconds
 * so screens, popups and saves can act. Assertions find objects by their path in the hierarchy or
 * read label text. An empty Engine.Errors means no error was logged, since both Debug.LogError and
 * Debug.LogException add to it.
 */
using System;
using PhotoFinish.Storage;
using UnityEngine;
using Xunit;

public class CoreTests
{
	/// <summary>
	/// Screen names and child paths are appended to this prefix to build the paths that
	/// Engine.FindPath looks up.
	/// </summary>
	const string Screens = "UI Root/Screens/";

	[Fact]
	public void ANewPlayerGoesFromTheIntroThroughAgeSelectToHorseAppearanceAndComesBackThereOnRestart()
	{
		// The returned folder is kept so that Boot(data) further down restarts on what this run
		// saved.
		string data = TestGame.Boot();
		Assert.NotNull(Engine.FindPath(Screens + "IntroScreen"));
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		// With an age of 12 the Continue tap leaves the player on the age-select screen, as the
		// next assertion shows. With 30 it moves on to horse appearance.
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "12");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		Assert.NotNull(Engine.FindPath(Screens + "AgeSelectScreen"));
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "30");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		Assert.NotNull(Engine.FindPath(Screens + "HorseAppearanceScreen"));

		// The restart skips the intro and comes back to horse appearance, where the first run
		// stopped.
		TestGame.Boot(data);
		Assert.Null(Engine.FindPath(Screens + "IntroScreen"));
		Assert.NotNull(Engine.FindPath(Screens + "HorseAppearanceScreen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHudShowsBalancesAndItsBackButtonAndEscapeGoBackWhilePopupsTakeEscapeFirst()
	{
		TestGame.Boot();
		// Escape on the intro screen goes nowhere.
		Engine.Key(KeyCode.Escape);
		Assert.NotNull(Engine.FindPath(Screens + "IntroScreen"));
		TestGame.BootPastTutorial();
		ResourceManager.Instance.AddCash(1500);
		// AddCash shows on the HUD at once, with thousands separators: 1500 reads "1,500".
		Assert.Equal("1,500", TestGame.Label(Screens + "HUD/Container/Cash"));
		Assert.Equal("0", TestGame.Label(Screens + "HUD/Container/Horseshoes"));
		Assert.Equal("10", TestGame.Label(Screens + "HUD/Container/Energy"));
		Assert.Null(Engine.FindPath(Screens + "HUD/Container/CrownBar/Cooldown"));
		// The first screen past the tutorial has no HUD back button, yet Escape still leads to the
		// main menu.
		Assert.Null(Engine.FindPath(Screens + "HUD/Container/BackButton"));
		Engine.Key(KeyCode.Escape);
		Engine.Advance(1f);
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));

		TestGame.Tap(Screens + "MainMenuScreen/StableButton");
		TestGame.Tap(Screens + "HUD/Container/BackButton");
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));

		// "Not enough horseshoes" opens from the confirmation's YES; Escape neither closes it nor goes back.
		ScreenManager.Instance.InitializeNewScreen(global::Screens.SCREEN_UPGRADES);
		Engine.Advance(1f);
		TestGame.Tap(Screens + "UpgradesScreen/PremiumButton");
		TestGame.Tap("UI Root/Popups/PopupMini(Clone)/Container/ButtonOne");
		Engine.Key(KeyCode.Escape);
		Engine.Advance(1f);
		Assert.Equal("WATCH TO EARN", TestGame.Label("UI Root/Popups/Popup(Clone)/Container/ButtonTwo/Label"));
		Assert.NotNull(Engine.FindPath(Screens + "UpgradesScreen"));
		TestGame.Tap("UI Root/Popups/Popup(Clone)/Container/CloseButton");
		Assert.NotNull(Engine.FindPath(Screens + "HUD/Container/BackButton"));

		// Unlike the insufficient-horseshoes popup above, this plain popup takes the first Escape
		// and closes, leaving the upgrades screen. The second Escape then goes back to the main
		// menu.
		ScreenManager.Instance.CreatePopup("TITLE", "BODY", true, new PopupButton("OKAY"));
		Engine.Key(KeyCode.Escape);
		Engine.Advance(1f);
		Assert.Null(Engine.FindPath("UI Root/Popups/Popup(Clone)"));
		Assert.NotNull(Engine.FindPath(Screens + "UpgradesScreen"));
		Engine.Key(KeyCode.Escape);
		Engine.Advance(1f);
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
	}

	[Fact]
	public void ProgressIsSavedAcrossARestartAndTheResetFlagStartsOver()
	{
		string data = TestGame.Boot();
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		ResourceManager.Instance.AddCash(2500);
		PersistentData.SetDirty();
		// The advance runs frames after the data is marked dirty, so the restart can read back the
		// 2,500 cash.
		Engine.Advance(1f);

		TestGame.Boot(data);
		Assert.Equal("2,500", TestGame.Label(Screens + "HUD/Container/Cash"));
		Assert.NotNull(Engine.FindPath(Screens + "AgeSelectScreen"));

		// With the reset flag set, the next boot on the same folder starts over, with 0 cash and
		// the intro screen.
		PlayerPrefs.SetInt(PlayerPrefKeys.ResetUser, 1);
		TestGame.Boot(data);
		Assert.Equal("0", TestGame.Label(Screens + "HUD/Container/Cash"));
		Assert.NotNull(Engine.FindPath(Screens + "IntroScreen"));
	}

	[Fact]
	public void TheDailyBonusOnSyncGrantsAFreeSpinOnlyAfterTheTutorialAnd23Hours()
	{
		TestGame.Boot();
		User user = UserDataManager.Instance.userData;
		// With the tutorial not done, even 24 hours since the last bonus grants no spin.
		SyncWithLastBonus(24);
		Assert.Equal(0, user.freeSpins);

		RegionData tier1 = RegionDataManager.Instance.GetRegionDataForTier(1);
		// Moving the tier-1 tutorial index past its race count marks the tutorial as done for this
		// test.
		tier1.curIdxFTUE = tier1.FTUERaces.Count + 1;
		// 22 hours is under the 23-hour threshold in the test name, so no spin. The 24-hour sync
		// below grants one and counts one consecutive day.
		SyncWithLastBonus(22);
		Assert.Equal(0, user.freeSpins);

		SyncWithLastBonus(24);
		Assert.Equal(1, user.freeSpins);
		Assert.Equal(1, user.consecutiveDaysPlayed);
		// The sync resets the last bonus date to about now, within a tolerance of 5.
		Assert.True(user.lastBonusDate.IsNearlyEqualTo(TTDateTime.Now, 5));
	}

	/// <summary>The last bonus some hours ago, saved, then a sync as the game does on resume.</summary>
	static void SyncWithLastBonus(int hoursAgo)
	{
		// A negative AddHours puts the last bonus in the past.
		UserDataManager.Instance.userData.lastBonusDate = TTDateTime.Now.AddHours(-hoursAgo);
		PersistentData.SetDirty();
		// A short advance before the sync and a longer one after give the game frames to save and
		// then to apply the bonus.
		Engine.Advance(0.1f);
		PersistentData.Synchronize();
		Engine.Advance(0.5f);
	}
}
