using System.Linq;
using UnityEngine;
using Xunit;

public class HorseTests
{
	const string Screens = "UI Root/Screens/";
	const string Appearance = Screens + "HorseAppearanceScreen/";
	const string Popup = "UI Root/Popups/PopupMini(Clone)/Container/";

	/// <summary>A new adult player as far as horse appearance.</summary>
	static string ToAppearance()
	{
		string dir = TestGame.Boot();
		TestGame.Tap(Screens + "IntroScreen/GuestButton");
		TestGame.Type(Screens + "AgeSelectScreen/AgeInput", "30");
		TestGame.Tap(Screens + "AgeSelectScreen/ContinueButton");
		return dir;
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
		TestGame.Type(Appearance + "Right/HorseName", " ");
		TestGame.Tap(Appearance + "Right/ContinueButton");
		Assert.Equal("Please name your horse.", TestGame.Label(Popup + "Body"));
		Close(Popup);
		Assert.NotEqual(" ", UserHorseManager.GetActiveHorse().name);

		TestGame.Type(Appearance + "Right/HorseName", "Dobbin");
		TestGame.Type(Appearance + "Right/JockeyName", "Sam");
		TestGame.Tap(Appearance + "Right/ContinueButton");
		Horse horse = UserHorseManager.GetActiveHorse();
		Assert.Equal(("Dobbin", "Sam", "Shirt_GreenRed", "Horse_Gray"), (horse.name, horse.jockeyname, horse.jockeycolor, horse.horsecolor));
		Assert.NotNull(Engine.FindPath(Screens + "ShareScreen"));

		TestGame.Boot(dir);
		Assert.NotNull(Engine.FindPath(Screens + "MainMenuScreen"));
		Assert.Equal("Dobbin", UserHorseManager.GetActiveHorse().name);
	}
}
