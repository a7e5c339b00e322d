/// <summary>
/// Keys of the foal screens' strings.
/// </summary>
public static class iLocString
{
	/// <summary>
	/// Each key holds the same text as its field's name, and iLoc.T casts the key to string and
	/// passes that unchanged to TTLocManager.Instance.GetString, so renaming a field alone changes
	/// no lookup, while changing the quoted text does.
	/// </summary>
	public static readonly LocalizationKey OKAY = "OKAY";
	public static readonly LocalizationKey YES = "YES";
	public static readonly LocalizationKey TIER = "TIER";
	public static readonly LocalizationKey INSTANT = "INSTANT";
	public static readonly LocalizationKey MAXIMUM = "MAXIMUM";
	public static readonly LocalizationKey lblBorn = "lblBorn";
	public static readonly LocalizationKey lblFoalIsAdult = "lblFoalIsAdult";
	public static readonly LocalizationKey lblMagazineCover = "lblMagazineCover";
	public static readonly LocalizationKey lblReadyToRaceInTime = "lblReadyToRaceInTime";
	public static readonly LocalizationKey lblSpecialOffer = "lblSpecialOffer";
	public static readonly LocalizationKey lblTrainingFromMax = "lblTrainingFromMax";
	/// <summary>
	/// The keys mix styles (all upper case, lbl, tut and foal prefixes, plain camel case), and each
	/// is used exactly as written here, letter case included.
	/// </summary>
	public static readonly LocalizationKey tutRegionDefeatedTitle = "tutRegionDefeatedTitle";
	public static readonly LocalizationKey shouldEarnNumPoints = "shouldEarnNumPoints";
	public static readonly LocalizationKey upgradeNeedHorseshoes = "upgradeNeedHorseshoes";
	public static readonly LocalizationKey foalTimeReducedOneHour = "foalTimeReducedOneHour";
	public static readonly LocalizationKey foalTrainInProgress = "foalTrainInProgress";
	public static readonly LocalizationKey foalTrainInfo = "foalTrainInfo";
	public static readonly LocalizationKey foalTrainNeedHorseshoes = "foalTrainNeedHorseshoes";
	public static readonly LocalizationKey foalTrainSpeedup = "foalTrainSpeedup";
	public static readonly LocalizationKey foalTrainSpeedupConfirm = "foalTrainSpeedupConfirm";
	public static readonly LocalizationKey foalTrainSpeedupTraining = "foalTrainSpeedupTraining";
}
