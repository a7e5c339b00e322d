/*
 * Holds the player's saved state in memory and moves it to and from the save record. WriteRecord
 * builds a fresh UserRecord from every field, passing dates and lists through
 * RecordUtils.Serialize and copying the rest as they are. ReadRecord goes the other way, with one
 * RecordUtils.GetValueOrDefault call per field and the in-memory value as the fallback. A field
 * added here therefore needs a matching entry in both methods and on UserRecord, or it will not
 * survive a save and load. Award item use counts live as "ITEM:count" strings that two methods
 * find by prefix, and a property works out the race deal's remaining time from runtime variables.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile, balances and progress flags; saved as MainRecord.user. Dates default to
/// now, except the season finish date, which stays at 2100 until the season is earned.
/// </summary>
public class User
{
	/// <summary>
	/// Text fields start empty rather than null, so a user that was never read still writes empty
	/// strings into its record.
	/// </summary>
	public string deviceId = string.Empty;
	public string facebookId = string.Empty;
	public int age;
	public string firstName = string.Empty;
	public string lastName = string.Empty;
	public string nickName = string.Empty;
	public string email = string.Empty;
	public string gender = string.Empty;
	public string profilePicUrl = string.Empty;
	/// <summary>
	/// Unsigned, as is cascading; in an unchecked context, subtracting more than the balance wraps
	/// to a huge value instead of going negative.
	/// </summary>
	public uint cash;
	public int premium;
	/// <summary>
	/// A new user starts with 10 energy unless a read supplies another value.
	/// </summary>
	public int energy = 10;
	public int xp;
	public int seasonal;
	public int totalCashPurchased;
	public int totalPremiumPurchased;
	public int highestIAPSpend;
	public int totalIAPSpend;
	/// <summary>
	/// These initialisers run when the User is constructed, so each default is the construction
	/// time, not the time of the first save.
	/// </summary>
	public TTDateTime installDate = TTDateTime.Now;
	public TTDateTime lastBonusDate = TTDateTime.Now;
	public int totalMissions;
	public string parseObjectId = string.Empty;
	public string ownedJockeyParts = string.Empty;
	public string equippedJockeyParts = string.Empty;
	public int ftuePhaseIndex;
	public bool gotFreeFacebookStuff;
	public bool learnedStartMechanic;
	public bool learnedWhipMechanic;
	public string rateVersion = string.Empty;
	public TTDateTime lastEnergyFill = TTDateTime.Now;
	public float elapsedGameTime;
	public bool firstTimeEnergyGrant;
	public bool isFirstTimeOfferAvailable = true;
	public bool isFirstTimeEnergyBundleAvailable;
	public bool isNewUser = true;
	public bool hasDeniedAndroidPermissions;
	public int latestTargetedOfferTier;
	public float dynamicDifficultyFudge;
	public int dailyBonusNotifIndex;
	public int raceCrowns;
	/// <summary>
	/// Starts at TTDateTime.MinValue rather than now, so until a claim is recorded it is earlier
	/// than any real date.
	/// </summary>
	public TTDateTime lastCrownBoxClaimDate = TTDateTime.MinValue;
	/// <summary>
	/// Lists are created up front so Contains and Add work before any read. ReadRecord assigns
	/// whatever GetValueOrDefault returns, so a reference taken before a read may no longer be the
	/// user's list after it.
	/// </summary>
	public List<string> purchasedHorseTextures = new List<string>();
	public List<string> unlockedHorseTextures = new List<string>();
	public bool hasSeenChampionshipModeBootPopup;
	public int consecutiveDaysPlayed;
	public int adsWatchedToday;
	public int wagerAttempts;
	public int winStreak;
	public int prenatal;
	public uint cascading;
	public List<string> usedCodes = new List<string>();
	public int freeSpins;
	public List<string> unlockedAwardItems = new List<string>();
	public List<string> equippedAwardItems = new List<string>();
	public List<string> claimedLiveEventAwards = new List<string>();
	/// <summary>
	/// One "ITEM:count" entry per award item, so the read's removal of duplicates keeps them all.
	/// </summary>
	public List<string> awardItemUseCounts = new List<string>();
	/// <summary>
	/// Stays at this date until something assigns a real one, or a read supplies one.
	/// </summary>
	public TTDateTime timedSeasonOneFinishDate = new TTDateTime(2100, 1, 1);
	public bool hasSeenRaceSeasonCompletePopup;

	public void AddCode(string code)
	{
		// Appends without a duplicate check, unlike the two texture methods below.
		usedCodes.Add(code);
	}

	public void AddPurchasedHorseTexture(string texture)
	{
		// The Contains check keeps each texture name at most once; it is a linear scan of the
		// list.
		if (!purchasedHorseTextures.Contains(texture))
			purchasedHorseTextures.Add(texture);
	}

	public void AddUnlockedHorseTexture(string texture)
	{
		if (!unlockedHorseTextures.Contains(texture))
			unlockedHorseTextures.Add(texture);
	}

	public int GetUseCountsForAwardItem(string awardItem)
	{
		// Matching the prefix together with its colon keeps "HAT" from matching "HATS:3". With
		// ["HAT:2"], the text after "HAT:" is "2", giving 2. An item with no entry gives 0, and a
		// count that is not an integer makes int.Parse throw.
		int idx = awardItemUseCounts.FindIndex(s => s.StartsWith(awardItem + ":"));
		return idx < 0 ? 0 : int.Parse(awardItemUseCounts[idx].Substring(awardItem.Length + 1));
	}

	public void UpdateAwardItemUseCount(string awardItem, int amountToAdd)
	{
		// The new total is worked out before the entry is found again. "HAT:2" plus 3 becomes
		// "HAT:5" in the same slot, while an item without an entry is appended, e.g. "HAT:1" for
		// an amount of 1. A negative amount is added the same way and can take the count below
		// zero.
		string entry = awardItem + ":" + (GetUseCountsForAwardItem(awardItem) + amountToAdd);
		int idx = awardItemUseCounts.FindIndex(s => s.StartsWith(awardItem + ":"));
		if (idx < 0)
			awardItemUseCounts.Add(entry);
		else
			awardItemUseCounts[idx] = entry;
	}

	public void WriteRecord(MainRecord record)
	{
		// Each call replaces record.user with a new object rather than updating the old one, so
		// nothing from a previous write is kept in it.
		record.user = new UserRecord {
			deviceId = deviceId, facebookId = facebookId, age = age, firstName = firstName, lastName = lastName,
			nickName = nickName, email = email, gender = gender, profilePicUrl = profilePicUrl,
			cash = cash, premium = premium, energy = energy, xp = xp, seasonal = seasonal,
			totalCashPurchased = totalCashPurchased, totalPremiumPurchased = totalPremiumPurchased,
			highestIAPSpend = highestIAPSpend, totalIAPSpend = totalIAPSpend,
			installDate = RecordUtils.Serialize(installDate), lastBonusDate = RecordUtils.Serialize(lastBonusDate),
			totalMissions = totalMissions, parseObjectId = parseObjectId,
			ownedJockeyParts = ownedJockeyParts, equippedJockeyParts = equippedJockeyParts,
			ftuePhaseIndex = ftuePhaseIndex, gotFreeFacebookStuff = gotFreeFacebookStuff,
			learnedStartMechanic = learnedStartMechanic, learnedWhipMechanic = learnedWhipMechanic,
			rateVersion = rateVersion, lastEnergyFill = RecordUtils.Serialize(lastEnergyFill),
			elapsedGameTime = elapsedGameTime, firstTimeEnergyGrant = firstTimeEnergyGrant,
			isFirstTimeOfferAvailable = isFirstTimeOfferAvailable,
			isFirstTimeEnergyBundleAvailable = isFirstTimeEnergyBundleAvailable, isNewUser = isNewUser,
			hasDeniedAndroidPermissions = hasDeniedAndroidPermissions, latestTargetedOfferTier = latestTargetedOfferTier,
			dynamicDifficultyFudge = dynamicDifficultyFudge, dailyBonusNotifIndex = dailyBonusNotifIndex,
			raceCrowns = raceCrowns, lastCrownBoxClaimDate = RecordUtils.Serialize(lastCrownBoxClaimDate),
			purchasedHorseTextures = RecordUtils.Serialize(purchasedHorseTextures),
			unlockedHorseTextures = RecordUtils.Serialize(unlockedHorseTextures),
			hasSeenChampionshipModeBootPopup = hasSeenChampionshipModeBootPopup,
			consecutiveDaysPlayed = consecutiveDaysPlayed, adsWatchedToday = adsWatchedToday,
			wagerAttempts = wagerAttempts, winStreak = winStreak, prenatal = prenatal, cascading = cascading,
			usedCodes = RecordUtils.Serialize(usedCodes), freeSpins = freeSpins,
			unlockedAwardItems = RecordUtils.Serialize(unlockedAwardItems),
			equippedAwardItems = RecordUtils.Serialize(equippedAwardItems),
			claimedLiveEventAwards = RecordUtils.Serialize(claimedLiveEventAwards),
			awardItemUseCounts = RecordUtils.Serialize(awardItemUseCounts),
			timedSeasonOneFinishDate = RecordUtils.Serialize(timedSeasonOneFinishDate),
			hasSeenRaceSeasonCompletePopup = hasSeenRaceSeasonCompletePopup
		};
	}

	/// <summary>
	/// A missing record leaves every value as it is; a missing field keeps its current value.
	/// </summary>
	public void ReadRecord(MainRecord record)
	{
		// record.user is the only part of the record this class reads or writes.
		UserRecord r = record.user;
		if (r == null)
			return;

		// Because the current value is the fallback, reading into a freshly built User keeps its
		// constructor defaults, such as 10 energy and isNewUser true, for whatever the record
		// lacks.
		deviceId = RecordUtils.GetValueOrDefault(r.deviceId, deviceId);
		facebookId = RecordUtils.GetValueOrDefault(r.facebookId, facebookId);
		age = RecordUtils.GetValueOrDefault(r.age, age);
		firstName = RecordUtils.GetValueOrDefault(r.firstName, firstName);
		lastName = RecordUtils.GetValueOrDefault(r.lastName, lastName);
		nickName = RecordUtils.GetValueOrDefault(r.nickName, nickName);
		email = RecordUtils.GetValueOrDefault(r.email, email);
		gender = RecordUtils.GetValueOrDefault(r.gender, gender);
		profilePicUrl = RecordUtils.GetValueOrDefault(r.profilePicUrl, profilePicUrl);
		cash = RecordUtils.GetValueOrDefault(r.cash, cash);
		premium = RecordUtils.GetValueOrDefault(r.premium, premium);
		energy = RecordUtils.GetValueOrDefault(r.energy, energy);
		xp = RecordUtils.GetValueOrDefault(r.xp, xp);
		seasonal = RecordUtils.GetValueOrDefault(r.seasonal, seasonal);
		totalCashPurchased = RecordUtils.GetValueOrDefault(r.totalCashPurchased, totalCashPurchased);
		totalPremiumPurchased = RecordUtils.GetValueOrDefault(r.totalPremiumPurchased, totalPremiumPurchased);
		highestIAPSpend = RecordUtils.GetValueOrDefault(r.highestIAPSpend, highestIAPSpend);
		totalIAPSpend = RecordUtils.GetValueOrDefault(r.totalIAPSpend, totalIAPSpend);
		installDate = RecordUtils.GetValueOrDefault(r.installDate, installDate);
		lastBonusDate = RecordUtils.GetValueOrDefault(r.lastBonusDate, lastBonusDate);
		totalMissions = RecordUtils.GetValueOrDefault(r.totalMissions, totalMissions);
		parseObjectId = RecordUtils.GetValueOrDefault(r.parseObjectId, parseObjectId);
		ownedJockeyParts = RecordUtils.GetValueOrDefault(r.ownedJockeyParts, ownedJockeyParts);
		equippedJockeyParts = RecordUtils.GetValueOrDefault(r.equippedJockeyParts, equippedJockeyParts);
		ftuePhaseIndex = RecordUtils.GetValueOrDefault(r.ftuePhaseIndex, ftuePhaseIndex);
		gotFreeFacebookStuff = RecordUtils.GetValueOrDefault(r.gotFreeFacebookStuff, gotFreeFacebookStuff);
		learnedStartMechanic = RecordUtils.GetValueOrDefault(r.learnedStartMechanic, learnedStartMechanic);
		learnedWhipMechanic = RecordUtils.GetValueOrDefault(r.learnedWhipMechanic, learnedWhipMechanic);
		rateVersion = RecordUtils.GetValueOrDefault(r.rateVersion, rateVersion);
		lastEnergyFill = RecordUtils.GetValueOrDefault(r.lastEnergyFill, lastEnergyFill);
		elapsedGameTime = RecordUtils.GetValueOrDefault(r.elapsedGameTime, elapsedGameTime);
		firstTimeEnergyGrant = RecordUtils.GetValueOrDefault(r.firstTimeEnergyGrant, firstTimeEnergyGrant);
		isFirstTimeOfferAvailable = RecordUtils.GetValueOrDefault(r.isFirstTimeOfferAvailable, isFirstTimeOfferAvailable);
		isFirstTimeEnergyBundleAvailable = RecordUtils.GetValueOrDefault(r.isFirstTimeEnergyBundleAvailable, isFirstTimeEnergyBundleAvailable);
		isNewUser = RecordUtils.GetValueOrDefault(r.isNewUser, isNewUser);
		hasDeniedAndroidPermissions = RecordUtils.GetValueOrDefault(r.hasDeniedAndroidPermissions, hasDeniedAndroidPermissions);
		latestTargetedOfferTier = RecordUtils.GetValueOrDefault(r.latestTargetedOfferTier, latestTargetedOfferTier);
		dynamicDifficultyFudge = RecordUtils.GetValueOrDefault(r.dynamicDifficultyFudge, dynamicDifficultyFudge);
		dailyBonusNotifIndex = RecordUtils.GetValueOrDefault(r.dailyBonusNotifIndex, dailyBonusNotifIndex);
		raceCrowns = RecordUtils.GetValueOrDefault(r.raceCrowns, raceCrowns);
		lastCrownBoxClaimDate = RecordUtils.GetValueOrDefault(r.lastCrownBoxClaimDate, lastCrownBoxClaimDate);
		purchasedHorseTextures = RecordUtils.GetValueOrDefault(r.purchasedHorseTextures, purchasedHorseTextures);
		unlockedHorseTextures = RecordUtils.GetValueOrDefault(r.unlockedHorseTextures, unlockedHorseTextures);
		hasSeenChampionshipModeBootPopup = RecordUtils.GetValueOrDefault(r.hasSeenChampionshipModeBootPopup, hasSeenChampionshipModeBootPopup);
		consecutiveDaysPlayed = RecordUtils.GetValueOrDefault(r.consecutiveDaysPlayed, consecutiveDaysPlayed);
		adsWatchedToday = RecordUtils.GetValueOrDefault(r.adsWatchedToday, adsWatchedToday);
		wagerAttempts = RecordUtils.GetValueOrDefault(r.wagerAttempts, wagerAttempts);
		winStreak = RecordUtils.GetValueOrDefault(r.winStreak, winStreak);
		prenatal = RecordUtils.GetValueOrDefault(r.prenatal, prenatal);
		cascading = RecordUtils.GetValueOrDefault(r.cascading, cascading);
		usedCodes = RecordUtils.GetValueOrDefault(r.usedCodes, usedCodes);
		freeSpins = RecordUtils.GetValueOrDefault(r.freeSpins, freeSpins);
		unlockedAwardItems = RecordUtils.GetValueOrDefault(r.unlockedAwardItems, unlockedAwardItems);
		equippedAwardItems = RecordUtils.GetValueOrDefault(r.equippedAwardItems, equippedAwardItems);
		claimedLiveEventAwards = RecordUtils.GetValueOrDefault(r.claimedLiveEventAwards, claimedLiveEventAwards);
		awardItemUseCounts = RecordUtils.GetValueOrDefault(r.awardItemUseCounts, awardItemUseCounts);
		timedSeasonOneFinishDate = RecordUtils.GetValueOrDefault(r.timedSeasonOneFinishDate, timedSeasonOneFinishDate);
		hasSeenRaceSeasonCompletePopup = RecordUtils.GetValueOrDefault(r.hasSeenRaceSeasonCompletePopup, hasSeenRaceSeasonCompletePopup);
	}

	/// <summary>
	/// Seconds left in the runtime race deal, or 0 outside its start and end dates.
	/// </summary>
	public int specialRaceOfferSecondsRemaining
	{
		get
		{
			TTRuntimeVars vars = TTRuntime.Instance.Variables;
			TTDateTime now = TTDateTime.Now;
			// When the start date falls back to TTDateTime.MaxValue, now is always earlier, so the
			// deal counts as not started and 0 is returned.
			if (now < TTRuntime.Instance.GetRuntimeDateTime(vars.raceDealStartDate, TTDateTime.MaxValue))
				return 0;
			// When the end date falls back to MinValue, the span is negative, which also gives 0.
			TimeSpan left = TTRuntime.Instance.GetRuntimeDateTime(vars.raceDealEndDate, TTDateTime.MinValue) - now;
			// The cast truncates: an end 90.7 seconds away gives 90, and an end less than a second
			// away gives 0, the same as an ended deal.
			return left.TotalSeconds > 0 ? (int)left.TotalSeconds : 0;
		}
	}
}
