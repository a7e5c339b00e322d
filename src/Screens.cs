/// <summary>
/// Screen names: each is the name of the screen's prefab under Resources/Prefabs.
/// </summary>
public static class Screens
{
	/// <summary>
	/// Unlike the rest, this constant carries no SCREEN_ prefix; its value is still a prefab name.
	/// </summary>
	public const string HUD = "HUD";
	/// <summary>
	/// These two values differ only by the NoImage suffix, so each names its own prefab.
	/// </summary>
	public const string SCREEN_LOADING = "LoadingScreen";
	public const string SCREEN_LOADING_NOIMAGE = "LoadingScreenNoImage";
	public const string SCREEN_INTRO = "IntroScreen";
	public const string SCREEN_AGESELECT = "AgeSelectScreen";
	public const string SCREEN_MAINMENU = "MainMenuScreen";
	public const string SCREEN_MAP = "MapScreen";
	public const string SCREEN_MYSTABLE = "MyStableScreen";
	public const string SCREEN_HORSESELECT = "HorseSelectScreen";
	public const string SCREEN_UPGRADES = "UpgradesScreen";
	public const string SCREEN_HORSEAPPEARANCE = "HorseAppearanceScreen";
	public const string SCREEN_HORSEBREEDING = "HorseBreedingScreen";
	/// <summary>
	/// Constant name and prefab name differ here: this one loads the HorseTradeCompleteScreen
	/// prefab.
	/// </summary>
	public const string SCREEN_HORSETRADE = "HorseTradeCompleteScreen";
	/// <summary>
	/// Likewise the foal training constant loads the FoalHomeScreen prefab.
	/// </summary>
	public const string SCREEN_FOALTRAINING = "FoalHomeScreen";
	public const string SCREEN_FOALREADYTORACE = "FoalReadyToRaceScreen";
	public const string SCREEN_MAGAZINECOVER = "MagazineCoverScreen";
	public const string SCREEN_SHARE = "ShareScreen";
	public const string SCREEN_IAP = "IAPScreen";
	public const string SCREEN_TARGETEDOFFER = "TargetedOfferScreen";
	/// <summary>
	/// The underscores in this constant's name do not carry into its prefab name,
	/// OneTimeHorseOfferScreen.
	/// </summary>
	public const string SCREEN_ONE_TIME_HORSE_OFFER = "OneTimeHorseOfferScreen";
	public const string SCREEN_WHEELSPIN = "WheelSpinScreen";
	public const string SCREEN_RACEINTRO = "RaceIntroScreen";
	public const string SCREEN_MAJORRACEINTRO = "MajorRaceIntroScreen";
	public const string SCREEN_ONLINERACEINTRO = "OnlineRaceIntroScreen";
	public const string SCREEN_COUNTDOWN = "CountdownScreen";
	public const string SCREEN_GAMEPLAYHUD = "GameplayHudScreen";
	public const string SCREEN_RACEFINISHBRIEF = "RaceFinishBriefScreen";
	public const string SCREEN_RACEFINISHFULL = "RaceFinishFullScreen";
	public const string SCREEN_MAJORWIN = "MajorWinScreen";
	/// <summary>
	/// From here on, constant names split words with underscores while prefab names run them
	/// together, as in LiveEventOverviewScreen.
	/// </summary>
	public const string SCREEN_LIVE_EVENT = "LiveEventScreen";
	public const string SCREEN_LIVE_EVENT_OVERVIEW = "LiveEventOverviewScreen";
	public const string SCREEN_ONLINE_STAKES_LEADERBOARD = "OnlineStakesLeaderboardScreen";
	public const string SCREEN_SETTINGS = "SettingsScreen";
}
