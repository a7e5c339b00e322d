using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns one horse per tier, including special regions, and tracks which tier is active.
/// </summary>
public class UserHorseManager : RecordWriter {
    public delegate void DataChangedHandler();
    public static event DataChangedHandler OnUserHorseDataChanged;
    public static void RaiseDataChanged() { if (OnUserHorseDataChanged != null) OnUserHorseDataChanged(); }

    public static UserHorseManager Instance;

    Dictionary<int, Horse> horsesByTier;

    int _activeHorseTier;

    public UserHorseManager() {
        _activeHorseTier = 1;
        horsesByTier = new Dictionary<int, Horse>();
        // RegionDataManager and HorseTypeManager must exist before this runs. Tier 1 starts adult, as
        // the data's tier-1 standard horse, with born and adult dates set to now; tiers 2 to MAX_REGIONS
        // start unborn.
        for (int i = 1; i <= RegionDataManager.Instance.MAX_REGIONS; ++i)
        {
            Horse horse = i == 1 ? HorseTypeManager.Instance.GetHorseFromKey("1Standard") : new Horse(i);
            if (i == 1)
            {
                horse.lifeStage = Horse.LifeStage.ADULT;
                TTDateTime now = TTDateTime.Now;
                horse.bornDate = now;
                horse.adultDate = now;
            }
            else
            {
                horse.lifeStage = Horse.LifeStage.UNBORN;    
            }
            horsesByTier[i] = horse;
        }
        foreach(int specialTier in RegionDataManager.Instance.SPECIAL_REGIONS)
        {
            // The key is the tier number followed by "Standard"; for example, tier 9 looks up
            // "9Standard".
            Horse horse = HorseTypeManager.Instance.GetHorseFromKey(specialTier + "Standard");
            horse.lifeStage = Horse.LifeStage.UNBORN;    
            horse.tier = specialTier;
            // Add throws if a special region repeats or falls inside 1 to MAX_REGIONS.
            horsesByTier.Add(specialTier, horse);
        }
    }

    public static void Initialize() {
        if (Instance != null)
            return;

        Instance = new UserHorseManager();
    }

	#region Save Data
	public void WriteRecord(MainRecord mainRecord) {
        var record = new UserHorseManagerRecord();
        record.horses = new Dictionary<int, HorseRecord>();

        foreach(var kvp in horsesByTier) {
            record.horses.Add(kvp.Key, kvp.Value.GenerateRecord());
        }

        record.activeHorseTier = _activeHorseTier;

        mainRecord.horseManagerRecord = record;
    }

	public void ReadRecord(MainRecord mainRecord) {
		// A null record keeps the current horses. Otherwise all horses are dropped and rebuilt, so
		// a regular tier missing from the record stays missing and GetHorseByTier returns null for
		// it.
		UserHorseManagerRecord record = mainRecord.horseManagerRecord;

		if (record == null) {
			//Failed to load
            return;
        }

        //reset existing horse data
        horsesByTier.Clear();

        foreach(var kvp in record.horses) {
            Horse horse = new Horse(1);
            horse.InitializeFromRecord(kvp.Value);
            horse.isManaged = true;

            // The dictionary key, not the stored horse data, decides the tier.
            horse.MakeConsistentWithTier(kvp.Key);

            // ensure horse attributes based on upgrades are enough to supersede already
            // applied horse caps. Necessary because originally the horse attribute upgrades
            // were only applied after tier 1 was beaten, and therefore users with 
            // pre-existing tier 2 horses in the save data did not receieve speed, accel, stamina, finish
            // boosts from upgrades even though they were purchased. Now on load we will check to see if 
            // the boost isn't there and add the appropriate amounts. We do this after horse is initialized fully
            // just in case the upgrades were manipulated by admin cheating control
            horse.EnsureUpgradeBasedMinimumAttributes();

            horsesByTier.Add(kvp.Key,horse);
        }

        // Special regions absent from an older save are added back as unborn standard horses.
        foreach (int specialTier in RegionDataManager.Instance.SPECIAL_REGIONS)
        {
            if (!horsesByTier.ContainsKey(specialTier))
            { 
                Horse horse = HorseTypeManager.Instance.GetHorseFromKey(specialTier + "Standard");
                horse.lifeStage = Horse.LifeStage.UNBORN;    
                horse.tier = specialTier;
                horsesByTier.Add(specialTier, horse);
            }
        }

        // A missing value keeps the current active tier.
        _activeHorseTier = RecordUtils.GetValueOrDefault(record.activeHorseTier, _activeHorseTier);

        // Raised once, after all horses and the active tier are set.
        RaiseDataChanged();
	}



	#endregion

	#region Getters / Setters
	public static Horse GetHorseByTier(int tier) {
        if (Instance.horsesByTier.ContainsKey(tier)) {
            return Instance.horsesByTier[tier];
        }
        return null;
    }

	public static Horse GetActiveHorse() {
        if (Instance.horsesByTier.ContainsKey(Instance._activeHorseTier)) {
            return Instance.horsesByTier[Instance._activeHorseTier];
        }
        return null;
    }

    public static int GetActiveHorseTier() {
        return Instance._activeHorseTier;
    }

    public static void SetNextTierHorse(Horse newHorse, int nextTier = -1) {

        if(nextTier < 0) {
            // The default is the next tier, capped at MAX_REGIONS, so at the last tier the active
            // horse is replaced. Any horse already at the target tier is overwritten.
            nextTier = Math.Min(Instance._activeHorseTier + 1, RegionDataManager.Instance.MAX_REGIONS);
        }

        newHorse.isManaged = true;
        Instance.horsesByTier[nextTier] = newHorse;
    }

    public static void SetActiveTier(int idx) {
        // && binds tighter than ||, so valid values are 1 to MAX_REGIONS or any special region.
        // Anything else is clamped; for example, 0 becomes 1.
        if (idx > 0 && idx <= RegionDataManager.Instance.MAX_REGIONS || TTUtils.Contains(RegionDataManager.Instance.SPECIAL_REGIONS, idx))
            Instance._activeHorseTier = idx;
        else
        {
            Logger.Error("Tried to set a horse's tier to " + idx + ", clamping!");
            idx = Mathf.Clamp(idx, 1, RegionDataManager.Instance.MAX_REGIONS);
            Instance._activeHorseTier = idx;
        }


    }
    #endregion


    public static Horse GetFoalIfExists() {
        Horse foal = null;
        // Returns the first foal in dictionary order, or null.
        foreach(Horse horse in Instance.horsesByTier.Values) {
            if (horse.lifeStage == Horse.LifeStage.FOAL) {
                foal = horse;
                break;
            }
        }

        return foal;
    }

    public static void SwitchActiveHorseSkin(string horsecolor, string breed = "hybrid", bool saveUserData = true)
    {
        // Throws when there is no active horse.
        UserHorseManager.GetActiveHorse().breed = breed;
        UserHorseManager.GetActiveHorse().horsecolor = horsecolor;

        if (saveUserData)
        {
            UserDataManager.Instance.userData.AddPurchasedHorseTexture(horsecolor);
            UserDataManager.Instance.userData.AddUnlockedHorseTexture(horsecolor);
        }
    }

    // has to be lots of conditions here just because the tutorial gets interrupted fairly early on but bonds should be able to have now offspring at that point...
    public static bool IsBreedingAvailable()
    {
        bool isBreedingAvailable = false;

        int curRegion = RegionDataManager.Instance.CUR_REGION;
        // At the last region the next region clamps to the current one. That horse cannot be both
        // unborn and adult, so breeding is never available there.
        int nextRegion = Mathf.Clamp(curRegion + 1, 1, RegionDataManager.Instance.MAX_REGIONS);
        bool tutorialLocked = RegionDataManager.Instance.GetIsRegionLocked(-1);
        bool isNextHorseLocked = RegionDataManager.Instance.GetIsRegionLocked(nextRegion);
        bool isNextHorseUnborn = UserHorseManager.GetHorseByTier(nextRegion) != null && UserHorseManager.GetHorseByTier(nextRegion).lifeStage == Horse.LifeStage.UNBORN;
        bool isCurrentHorseAnAdult = UserHorseManager.GetHorseByTier(curRegion) != null && UserHorseManager.GetHorseByTier(curRegion).lifeStage == Horse.LifeStage.ADULT;

        if (!tutorialLocked && isNextHorseLocked && isNextHorseUnborn && isCurrentHorseAnAdult)
            isBreedingAvailable = true;

        return isBreedingAvailable;
    }
}
