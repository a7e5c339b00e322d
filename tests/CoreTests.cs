using UnityEngine;
using Xunit;

public class CoreTests
{
	const string Screens = "UI Root/Screens/";

	[Fact]
	public void ANewPlayerGoesFromTheIntroToAgeSelectAndAChildStaysThere()
	{
		TestGame.Boot();
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "12");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		Assert.NotNull(Engine.FindPath(Screens + "AgeSelectScreen"));
		Assert.Equal(12, UserDataManager.Instance.userData.age);
	}

	[Fact]
	public void TheHudShowsThePlayersBalances()
	{
		TestGame.Boot();
		Assert.Equal("10", TestGame.Label(Screens + "HUD/Container/Energy"));
	}
}
