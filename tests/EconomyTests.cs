using System;
using PhotoFinish.Storage;
using UnityEngine;
using Xunit;

public class EconomyTests : IDisposable
{
	const string Screens = "UI Root/Screens/";
	const string Immediate = "UI Root/Immediate/";
	const string Mini = "UI Root/Popups/PopupMini(Clone)/Container/";

	public void Dispose()
	{
		UnbiasedTime.Offset = TimeSpan.Zero;
	}

	/// <summary>A player past the tutorial set up by setup, saved, and the game started again as they come back.</summary>
	static User ReturningPlayer(Action<User> setup = null)
	{
		string data = TestGame.Boot();
		User user = UserDataManager.Instance.userData;
		user.isNewUser = false;
		user.age = 30;
		user.ftuePhaseIndex = 1;
		if (setup != null) setup(user);
		PersistentData.SetDirty();
		Engine.Advance(1f);
		TestGame.Boot(data);
		return UserDataManager.Instance.userData;
	}

	[Fact]
	public void TheShopListsItsTagsItemsAndAnUnpaidPurchaseShowsTheFailureAndGrantsNothing()
	{
		User user = ReturningPlayer();
		TestGame.Tap(Screens + "HUD/Container/AddCash");
		string shop = Immediate + "IAPScreen/Scroll/Buttons/";
		Assert.Equal("Bag of Bucks", TestGame.Label(shop + "Btn_iap.cash.medium/Title"));
		Assert.Equal("$9.99", TestGame.Label(shop + "Btn_iap.cash.medium/Buy/Price"));
		Assert.Null(Engine.FindPath(shop + "Btn_iap.premium.small"));

		TestGame.Tap(shop + "Btn_iap.cash.medium/Buy");
		Assert.Equal("Buy Bag of Bucks?", TestGame.Label(Mini + "Body"));
		TestGame.Tap(Mini + "ButtonOne");
		Assert.StartsWith("Purchase failed.", TestGame.Label(Mini + "Body"));
		Assert.Equal(0u, user.cash);
		Assert.NotNull(Engine.FindPath(Immediate + "IAPScreen"));
	}

	[Fact]
	public void TheWheelOpensWhileAFreeSpinIsHeldAndCreditsTheSliceTimesTheLoyaltyMultiplier()
	{
		User user = ReturningPlayer(u => { u.freeSpins = 1; u.consecutiveDaysPlayed = 9; });
		string wheel = Screens + "WheelSpinScreen/";
		Assert.Equal("1", TestGame.Label(wheel + "TapToSpin/FreeSpins"));
		UnityEngine.Random.InitState(2);
		TestGame.Tap(wheel + "SpinArea");
		Engine.Advance(7f);
		Assert.Equal(0, user.freeSpins);
		Assert.Equal("Day 8", TestGame.Label(wheel + "Prize/Days/Day/Label"));
		Assert.Equal("1.03x", TestGame.Label(wheel + "Prize/Loyalty"));
		Assert.Equal("300", TestGame.Label(wheel + "Prize/Won"));
		Assert.Equal("309", TestGame.Label(wheel + "Prize/Reward"));
		TestGame.Tap(wheel + "Prize/CollectButton");
		Assert.Equal(309u, user.cash);
	}
}
