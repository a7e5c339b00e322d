/*
 * Holds a user's profile, currencies, counters, flags and string lists as public fields with no
 * methods, so code holding an instance reads and writes each field directly.
 */
using System.Collections.Generic;

/// <summary>
/// Every value-type field is nullable, so null stays distinct from zero or false, and no field has
/// an initializer, so a new instance starts with every field null.
/// </summary>
public class UserRecord
{
	public string deviceId;

	public string facebookId;

	public int? age;

	public string firstName;

	public string lastName;

	public string nickName;

	public string email;

	public string gender;

	public string profilePicUrl;

	/// <summary>
	/// Unsigned, so cash cannot be negative, unlike the int? counters beside it.
	/// </summary>
	public uint? cash;

	public int? premium;

	public int? energy;

	public int? xp;

	public int? seasonal;

	public int? totalCashPurchased;

	public int? totalPremiumPurchased;

	public int? highestIAPSpend;

	public int? totalIAPSpend;

	/// <summary>
	/// Dates here and in the other date fields are plain strings, and this type enforces no format
	/// on them.
	/// </summary>
	public string installDate;

	public string lastBonusDate;

	public int? totalMissions;

	public string parseObjectId;

	public string ownedJockeyParts;

	public string equippedJockeyParts;

	public int? ftuePhaseIndex;

	public bool? gotFreeFacebookStuff;

	public bool? learnedStartMechanic;

	public bool? learnedWhipMechanic;

	public string rateVersion;

	public string lastEnergyFill;

	public float? elapsedGameTime;

	public bool? firstTimeEnergyGrant;

	public bool? isFirstTimeOfferAvailable;

	public bool? isFirstTimeEnergyBundleAvailable;

	public bool? isNewUser;

	public bool? hasDeniedAndroidPermissions;

	public int? latestTargetedOfferTier;

	public float? dynamicDifficultyFudge;

	public int? dailyBonusNotifIndex;

	public int? raceCrowns;

	public string lastCrownBoxClaimDate;

	/// <summary>
	/// Like every list here, this starts null rather than empty, so adding to it needs a list
	/// created first.
	/// </summary>
	public List<string> purchasedHorseTextures;

	public List<string> unlockedHorseTextures;

	public bool? hasSeenChampionshipModeBootPopup;

	public int? consecutiveDaysPlayed;

	public int? adsWatchedToday;

	public int? wagerAttempts;

	public int? winStreak;

	public int? prenatal;

	public uint? cascading;

	public List<string> usedCodes;

	public int? freeSpins;

	public List<string> unlockedAwardItems;

	public List<string> equippedAwardItems;

	public List<string> claimedLiveEventAwards;

	public List<string> awardItemUseCounts;

	public string timedSeasonOneFinishDate;

	public bool? hasSeenRaceSeasonCompletePopup;
}
