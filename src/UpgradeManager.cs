/*
 * Holds the upgrade table for every tier, category and level, parsed once from '~'-separated
 * config text, and tracks which tier and category upgrades are in progress until a given
 * completion time. The table is built first, then downloaded cash and premium overrides are
 * applied to it, both at once and again on each later download. Starting, finishing and querying
 * in-progress upgrades goes through the static Instance, which Initialize creates only on its
 * first call. Next-level lookups ask UserHorseManager for the horse of a tier, so that manager
 * must be set up first. WriteRecord and ReadRecord carry the in-progress list through saves and
 * convert an older save format that had no tier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class UpgradeManager : RecordWriter {
    public static UpgradeManager Instance;
    
    /// <summary>
    /// Nested as tier, then category name, then level; a later config line with the same three keys
    /// replaces the earlier entry.
    /// </summary>
    private Dictionary<int, TierUpgrades> tierUpgradesLookup;

    public class TierUpgrades : Dictionary<string, UpgradeLevels> {};
    public class UpgradeLevels : Dictionary<int,Upgrade> {};

    /// <summary>
    /// Highest purchasable level; a horse's next level goes past this to 11 once level 10 is
    /// bought.
    /// </summary>
    const int MAX_UPGRADE_LEVEL = 10;

    private class InProgressUpgrade {
        public int tier;
        public string category;
        public TTDateTime completionDate;
    }

    /// <summary>
    /// May hold two entries for the same tier and category, because BeginUpgrade only logs a
    /// repeat; lookups return the earliest one.
    /// </summary>
    private List<InProgressUpgrade> _inProgressUpgrades = new List<InProgressUpgrade>();

    /// <summary>
    /// Each line is '~'-separated: tier, category, level, name, cash, premium, seasonal, minutes,
    /// then four boosts. Only lines with all 12 fields reach GetUpgradeFromData; shorter ones,
    /// such as a trailing blank one, are skipped.
    /// </summary>
    public UpgradeManager(string configData) {
        tierUpgradesLookup = new Dictionary<int, TierUpgrades>();

        string[] lines = configData.Split(new char[] { '\n' });
        foreach(string line in lines) {
            string[] upgradeData = line.Split(new char[] {'~'});
            if (upgradeData.Length > 11) {
                // Rows are added in file order, so the tier and category dictionaries are created
                // lazily on the first row that names them.
                Upgrade upgrade = GetUpgradeFromData(upgradeData);
                
                if (!tierUpgradesLookup.ContainsKey(upgrade.tier)) {
                    tierUpgradesLookup[upgrade.tier] = new TierUpgrades();
                }
                
                var tier = tierUpgradesLookup[upgrade.tier];
                if (!tier.ContainsKey(upgrade.category)) {
                    tier[upgrade.category] = new UpgradeLevels();
                }

                var levels = tier[upgrade.category];
                levels[upgrade.level] = upgrade;
            }
        }

        // data downloaded, let's update overriden upgrade details from the downloaded JSON.
        OnDataDownloaded(TTDynamicData.GetDynamicData());
        // The current data is applied before subscribing, so overrides already downloaded take
        // effect as well as later ones; the table must be filled first or ChangeCostOfUpgrade
        // finds nothing.
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    /// <summary>
    /// Repeat calls keep the first instance and ignore their config text.
    /// </summary>
    public static void Initialize(string configData) {
        if (Instance != null)
            return;

        Instance = new UpgradeManager(configData);
    }

    private void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
    {
        // check if upgrade_cost_overrides is in downloaded data:
        if (friendlyDictionary.ContainsKey("upgrade_cost_overrides"))
        {
            Logger.Info("OnDataDownloaded ... found upgrade_cost_overrides","cyan");
            try
            {
                // try parsing JObject into dictionary we can iterate over
                var upgradeCostOverridesDict = friendlyDictionary["upgrade_cost_overrides"].ToObject<Dictionary<string, DynamicUpgradeCostOverride>>();
                // A malformed override entry throws during conversion and lands in the catch
                // below, so none of that download's overrides are applied.
                UpdateUpgradeDetailsFromDict(upgradeCostOverridesDict);
            }
            catch(Exception e)
            {
                // problem? Just log it and move on.
                Logger.Exception(e);
            }
        }
        else
        {
            // no upgrade cost overrides found
            Logger.Warning("No upgrade_cost_overrides found.");
        }
    }

    private void OnDestroy()
    {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    // update upgrade details / costs from dynamic downloaded data
    public void UpdateUpgradeDetailsFromDict(Dictionary<string,DynamicUpgradeCostOverride> upgradeList)
    {
        if (upgradeList != null && upgradeList.Count > 0)
        {
            foreach(var upgradePair in upgradeList)
            {
                // key will be similar to: tier7_upgrade1_level1
                string key = upgradePair.Key;
                // Example: "tier7_upgrade1_level1" splits into three parts and becomes tier 7,
                // category "1", level 1; keys with more or fewer underscores are only logged.
                string[] splitKey = key.Split(new char[] {'_'});

                if (splitKey.Length == 3)
                {
                    // split key suggests this is an upgrade id we're looking for
                    int tierId = -1;
                    int upgradeId = -1;
                    int upgradeLevel = -1;

                    // Replace strips the prefix wherever it appears, so "7" is left for TryParse;
                    // a leftover such as "7a" fails and the whole key is skipped.
                    string tierString = splitKey[0].Replace("tier",string.Empty);
                    string upgradeString = splitKey[1].Replace("upgrade",string.Empty);
                    string upgradeLevelString = splitKey[2].Replace("level",string.Empty);

                    bool tierResult = int.TryParse(tierString, out tierId);
                    bool upgradeResult = int.TryParse(upgradeString, out upgradeId);
                    bool upgradeLevelResult = int.TryParse(upgradeLevelString, out upgradeLevel);

                    if (tierResult && upgradeResult && upgradeLevelResult)
                    {
                        // Cash and premium are checked on their own, so an entry with only premium
                        // set leaves the cash cost untouched, and a null entry changes nothing.
                        DynamicUpgradeCostOverride dynamicUpgradeCostOverride = upgradePair.Value;

                        // ----- cash update -----
                        if (dynamicUpgradeCostOverride != null && dynamicUpgradeCostOverride.cash != null && dynamicUpgradeCostOverride.cash.HasValue)
                        {
                            int newCashCost = dynamicUpgradeCostOverride.cash.Value;
                            Logger.Info($"Updating upgrade for {tierId}_{upgradeId}_{upgradeLevel} cash to {dynamicUpgradeCostOverride.cash}", "magenta");
                            // The category travels as an int and is turned back into a string, so
                            // only categories whose names are plain numbers can be overridden.
                            ChangeCostOfUpgrade(tierId, upgradeId, upgradeLevel, "cash", newCashCost);
                        }

                        // ----- premium update -----
                         if (dynamicUpgradeCostOverride != null && dynamicUpgradeCostOverride.premium != null && dynamicUpgradeCostOverride.premium.HasValue)
                        {
                            int newPremiumCost = dynamicUpgradeCostOverride.premium.Value;
                            Logger.Info($"Updating upgrade for {tierId}_{upgradeId}_{upgradeLevel} premium to {dynamicUpgradeCostOverride.premium}", "magenta");
                            ChangeCostOfUpgrade(tierId, upgradeId, upgradeLevel, "premium", newPremiumCost);
                        }

                    }
                    else
                    {
                        Logger.Warning($"Failed to parse upgrade id for - {key}");
                    }
                }
                else
                {
                    Logger.Warning($"Failed to parse underscores for upgrade id for - {key}");
                }
            }
        }
        else
        {
            Logger.Debug("No upgrade cost overrides found.");
        }
    }

    #region Seriablization
    public void WriteRecord(MainRecord record) {
        record.upgradeManager = new UpgradeManagerRecord();
        record.upgradeManager.inProgressUpgrades2 = new List<UpgradeRecord>();
        // The record always uses the newer list field with a tier per entry, whatever format was
        // read.
        foreach(InProgressUpgrade inProgressUpgrade in _inProgressUpgrades) {
            UpgradeRecord upgradeRecord = new UpgradeRecord();
            upgradeRecord.tier = inProgressUpgrade.tier;
            upgradeRecord.category = inProgressUpgrade.category;
            upgradeRecord.completionDate = RecordUtils.Serialize(inProgressUpgrade.completionDate);
            record.upgradeManager.inProgressUpgrades2.Add(upgradeRecord);
        }
    }

    #pragma warning disable 612
    public void ReadRecord(MainRecord mainRecord) {
        UpgradeManagerRecord record = mainRecord.upgradeManager;
        if (record == null)
            return;

        // reset existing in progress upgrades
        _inProgressUpgrades.Clear();
        
        //Due to the tier system being added, the old format of keeping track of in progress upgrades must be converted
        //The old system assumed that upgrades could only be for the current tier
        if (record.inProgressUpgrades != null)
        {
            // The older format was keyed by category alone, so each entry is given the tier of the
            // horse active at load time.
            foreach (KeyValuePair<string, UpgradeRecord> pair in record.inProgressUpgrades)
            {
                InProgressUpgrade inProgressUpgrade = new InProgressUpgrade();
                Horse horse = UserHorseManager.GetActiveHorse();
                inProgressUpgrade.tier = horse.tier;
                inProgressUpgrade.category = pair.Key;
                // A missing completion date becomes the load time, so IsUpgradeComplete reports it
                // done as soon as the clock moves past that moment.
                inProgressUpgrade.completionDate = RecordUtils.GetValueOrDefault(pair.Value.completionDate, TTDateTime.Now);
                _inProgressUpgrades.Add(inProgressUpgrade);
            }
        }
        else
        { 
            // With no older data present, the newer list is read directly; tier must have a value
            // here.
            foreach (UpgradeRecord upgradeRecord in record.inProgressUpgrades2)
            {
                InProgressUpgrade inProgressUpgrade = new InProgressUpgrade();
                inProgressUpgrade.tier = upgradeRecord.tier.Value;
                inProgressUpgrade.category = upgradeRecord.category;
                inProgressUpgrade.completionDate = RecordUtils.GetValueOrDefault(upgradeRecord.completionDate, TTDateTime.Now);
                _inProgressUpgrades.Add(inProgressUpgrade);
            }
        }
    }
    #pragma warning restore 612
    #endregion

    public static void BeginUpgrade(Upgrade upgrade) {
        // check for double start, etc
        foreach(InProgressUpgrade inProgressUpgrade in Instance._inProgressUpgrades) {
            // A repeat start is only logged; the loop stops at the first match and the new entry
            // is still appended below.
            if (inProgressUpgrade.tier == upgrade.tier && inProgressUpgrade.category == upgrade.category) {
                Logger.Error($"Overwriting upgrade that is already in progress! {upgrade.tier} {upgrade.category}");
                break;
            }
        }
        
        // add new in progress upgrade
        var newUpgrade = new InProgressUpgrade();
        newUpgrade.tier = upgrade.tier;
        newUpgrade.category = upgrade.category;
        // Example: an import_time of 30 completes 30 minutes from now; the time is fixed here, so
        // later changes to import_time do not move upgrades already started.
        var completionTime = TTDateTime.Now.AddMinutes(upgrade.import_time);

        newUpgrade.completionDate = completionTime;
        Instance._inProgressUpgrades.Add(newUpgrade);
        Logger.Info($"Upgrade [{newUpgrade.tier}, {newUpgrade.category}] will complete on {completionTime}","cyan");
        // Marks saved data as changed so the new entry is written out.
        PhotoFinish.Storage.PersistentData.SetDirty();
    }

    InProgressUpgrade FindInProgressUpgrade(int tier, string category) {
        // Reads the singleton's list even when called on another instance, and returns the first
        // match.
        foreach(InProgressUpgrade inProgressUpgrade in Instance._inProgressUpgrades) {
            if (inProgressUpgrade.tier == tier && inProgressUpgrade.category == category)
                return inProgressUpgrade;
        }
        return null;
    }

    public static void MarkUpgradeFinished(int tier, string category) {
        var inProgressUpgrade = Instance.FindInProgressUpgrade(tier, category);
        if (inProgressUpgrade == null) {
            Logger.Error($"Tried to finish an in progress upgrade that didn't actually exist!");
            return;
        }

        // Removes only that first match; any repeat entry for the same pair stays.
        Instance._inProgressUpgrades.Remove(inProgressUpgrade);
        PhotoFinish.Storage.PersistentData.SetDirty();
    }

    public static TTDateTime GetCompletionTime(int tier, string category) {
        var inProgressUpgrade = Instance.FindInProgressUpgrade(tier,category);
        if (inProgressUpgrade == null) {
            Logger.Error($"Tried to get completion time for an in progress upgrade that didn't actually exist!");
            // Callers get null rather than an exception, so they must check for it.
            return null;
        }

        return inProgressUpgrade.completionDate;
    }

    public static bool IsUpgradeInProgress(int tier, string category) {
        bool result = false;
        var inProgress = Instance.FindInProgressUpgrade(tier, category);
        if (inProgress != null)
            result = true;

        return result;
    }

    public static bool IsUpgradeComplete(int tier, string category) {
        bool result = false;
        var inProgress = Instance.FindInProgressUpgrade(tier, category);
        // The comparison is strict, so an upgrade whose completion time equals now is not yet
        // complete, and one that was never started or was already finished reports false.
        if (inProgress != null && inProgress.completionDate < TTDateTime.Now) {
            result = true;
        }

        return result;
    }

    // derived gets
    public List<string> GetUpgradesList(int tier) {
        List<string> upgrades = new List<string>();
        // The dictionary indexer throws when the tier had no config rows; the order follows the
        // tier's category dictionary.
        foreach(var key in tierUpgradesLookup[tier].Keys) {
            upgrades.Add(key);
        }

        return upgrades;
    }

    public TierUpgrades GetTierUpgrades(int tier) {
        return tierUpgradesLookup[tier];
    }

    public Upgrade GetUpgrade(int tier, string category, int level) {
        Upgrade result = null;
        if (tierUpgradesLookup.ContainsKey(tier) &&
            tierUpgradesLookup[tier].ContainsKey(category) &&
            tierUpgradesLookup[tier][category].ContainsKey(level)) {
            // Null is returned for any missing tier, category or level, which is how callers
            // detect a category already past level 10.
            result = tierUpgradesLookup[tier][category][level];
        }
        return result;
    }

    public Upgrade GetNextUpgrade(int tier, string category) {
        // The horse must exist for the tier; it keeps the next level to buy for each category.
        var horse = UserHorseManager.GetHorseByTier(tier);
        int nextLevel = horse.GetNextUpgradeLevel(category);

        return GetUpgrade(tier,category,nextLevel);
    }

    // update user level
    public void AdvanceUpgradeLevel(int tier, string category) {
        var horse = UserHorseManager.GetHorseByTier(tier);        
        int nextLevel = horse.GetNextUpgradeLevel(category);

        // Example: a next level of 10 becomes 11, marking level 10 bought; at 11 the level stays
        // and only the achievement check runs again.
        if (nextLevel <= MAX_UPGRADE_LEVEL) {
            horse.SetNextUpgradeLevel(category,++nextLevel);
        }

        CheckForMaxOutAchievement(horse);
    }

    public void CheckForMaxOutAchievement(Horse horse) {
        bool allMaxed = true;
        // Categories come from the config rows for the horse's tier, so the check throws if that
        // tier has none.
        List<string> upgradesList = GetUpgradesList(horse.tier);

        foreach(var upgrade in upgradesList) {
            // A category counts as maxed once its next level passes 10, and every category of the
            // horse's tier must meet that.
            if (horse.GetNextUpgradeLevel(upgrade) <= MAX_UPGRADE_LEVEL) {
                allMaxed = false;
                break;
            }
        }

        if (allMaxed) {
            // ACHIEVEMENT -- MAX UPGRADES!
            AchievementManager.Instance.SetAchievementComplete("ach_maxupgrade");
        }
    }

    Upgrade GetUpgradeFromData(string[] data) {
        // Fields 8 to 11 become boost_attr1 to boost_attr4, which the attribute searches below
        // read as Speed, Acceleration, Stamina and Finish.
        return new Upgrade() {
            tier = Helpers.IntFromString(data[0]),
            category = data[1],
            level = Helpers.IntFromString(data[2]),
            name = data[3],
            
            cost_cash = Helpers.IntFromString(data[4]),
            cost_premium = Helpers.IntFromString(data[5]),
            cost_seasonal = Helpers.IntFromString(data[6]),
            import_time = Helpers.IntFromString(data[7]),

            boost_attr1 = Helpers.FloatFromString(data[8]),
            boost_attr2 = Helpers.FloatFromString(data[9]),
            boost_attr3 = Helpers.FloatFromString(data[10]),
            boost_attr4 = Helpers.FloatFromString(data[11])
        };
    }

    public Upgrade GetAnyAvailableUpgradeForAttribute(string attribute) {
        Upgrade biggestBoost = null;
        // Candidates come from the current region as tier; before the championship is unlocked,
        // any next upgrade above level 5 is skipped.
        bool championshipUnlocked = RegionDataManager.Instance.IsChampionshipUnlockedInRegion();
        var allUpgrades = UpgradeManager.Instance.GetUpgradesList(RegionDataManager.Instance.CUR_REGION);
        foreach (string upgrade in allUpgrades)
        {
            Upgrade nextUpgrade = GetNextUpgrade(RegionDataManager.Instance.CUR_REGION, upgrade); 
            if (nextUpgrade != null) // filter out rare random cases where next upgrade doesn't exst (i.e. level is out of bounds)
            {
                // Example: a category whose next level is 6 is ignored until the championship
                // unlocks.
                if (!championshipUnlocked && nextUpgrade.level > 5)
                    continue;

                // Only a strictly larger positive boost replaces the pick, so ties keep the
                // earlier category; an unrecognised attribute name returns null. Example: Speed
                // boosts 0.5 and 1.2 pick the 1.2 upgrade.
                switch (attribute) {
                    
                    case "Speed":
                        if (nextUpgrade.boost_attr1 > 0) {
                            if (biggestBoost == null || biggestBoost.boost_attr1 < nextUpgrade.boost_attr1)
                                biggestBoost = nextUpgrade;
                        }
                        break;

                    case "Acceleration":
                        if (nextUpgrade.boost_attr2 > 0) {
                            if (biggestBoost == null || biggestBoost.boost_attr2 < nextUpgrade.boost_attr2)
                                biggestBoost = nextUpgrade;
                        }
                        break;

                    case "Stamina":
                        if (nextUpgrade.boost_attr3 > 0) {
                            if (biggestBoost == null || biggestBoost.boost_attr3 < nextUpgrade.boost_attr3)
                                biggestBoost = nextUpgrade;
                        }
                        break;

                    case "Finish":
                        if (nextUpgrade.boost_attr4 > 0) {
                            if (biggestBoost == null || biggestBoost.boost_attr4 < nextUpgrade.boost_attr4)
                                biggestBoost = nextUpgrade;
                        }
                        break;
                }
            }
        }       
        return biggestBoost;
    }

    /// <summary>
    /// Same search as above, limited to next upgrades whose cash cost the user can pay now; premium
    /// and seasonal costs are not checked.
    /// </summary>
    public Upgrade GetBestAffordableUpgradeForAttribute(string attribute) {
        Upgrade bestOption = null;

        UserDataManager userDataManager = UserDataManager.Instance;
        User user = userDataManager.userData;

        bool championshipUnlocked = RegionDataManager.Instance.IsChampionshipUnlockedInRegion();
        var allUpgrades = UpgradeManager.Instance.GetUpgradesList(RegionDataManager.Instance.CUR_REGION);
        foreach (string upgrade in allUpgrades) {
            Upgrade nextUpgrade = GetNextUpgrade(RegionDataManager.Instance.CUR_REGION, upgrade);
            if (nextUpgrade != null) // filter out rare random cases where next upgrade doesn't exst (i.e. level is out of bounds)
            {
                if (!championshipUnlocked && nextUpgrade.level > 5)
                    continue;

                // Equal cost counts as affordable, e.g. a cost of 500 with exactly 500 cash.
                if (nextUpgrade.cost_cash <= user.cash) {
                    switch (attribute) {
                        case "Speed":
                            if (nextUpgrade.boost_attr1 > 0) {
                                if (bestOption == null || bestOption.boost_attr1 < nextUpgrade.boost_attr1)
                                    bestOption = nextUpgrade;
                            }
                            break;

                        case "Acceleration":
                            if (nextUpgrade.boost_attr2 > 0) {
                                if (bestOption == null || bestOption.boost_attr2 < nextUpgrade.boost_attr2)
                                    bestOption = nextUpgrade;
                            }
                            break;

                        case "Stamina":
                            if (nextUpgrade.boost_attr3 > 0) {
                                if (bestOption == null || bestOption.boost_attr3 < nextUpgrade.boost_attr3)
                                    bestOption = nextUpgrade;
                            }
                            break;

                        case "Finish":
                            if (nextUpgrade.boost_attr4 > 0) {
                                if (bestOption == null || bestOption.boost_attr4 < nextUpgrade.boost_attr4)
                                    bestOption = nextUpgrade;
                            }
                            break;
                    }
                }
            }
        }       
        return bestOption;
    }

    // Change the time of the upgrade only if it already exists. This will not add upgrades
    public void ChangeTimeOnTimedUpgrade(int tier, int category, int level, int newTimeInMinutes) {
        // The category is passed as a number and converted to its string form for lookup.
        Upgrade upgrade = GetUpgrade(tier, category.ToString(), level);

        if (upgrade != null) {
            // Only upgrades started after this call use the new time, because BeginUpgrade fixes
            // each completion date when it starts.
            upgrade.import_time = newTimeInMinutes;
            tierUpgradesLookup[tier][category.ToString()][level] = upgrade;
        }
        else {
            Logger.Warning($"Trying to change time of upgrade {tier}_{category}_{level} and failed");
        }
    }

    // Change the cost of the upgrade only if it already exists. This will not add upgrades. 
    public void ChangeCostOfUpgrade(int tier, int category, int level, string currency, int newCost) {
        Upgrade upgrade = GetUpgrade(tier, category.ToString(), level);

        if (upgrade != null) {
            // The currency name must match exactly; any other string leaves both costs unchanged.
            if (currency == "cash") {
                upgrade.cost_cash = newCost;
            }
            else if (currency == "premium") {
                upgrade.cost_premium = newCost;
            }
            tierUpgradesLookup[tier][category.ToString()][level] = upgrade;
        }
        else {
            Logger.Warning($"Trying to change cost of upgrade {tier}_{category}_{level} and failed");
        }
    }

    public bool AreUpgradesAtTierAtLeastThisLevel(int level)
    {
        bool atThisLevel = true;
        int tierToCheck = RegionDataManager.Instance.CUR_REGION;
        // Checks the categories named "1" to "7" for the current region's tier.
        for (int i = 1; i <= 7; ++i)
        {
            Upgrade nextUpgrade = GetNextUpgrade(tierToCheck, i.ToString());
            // A next level at or below the given level means that level is not yet bought.
            // Example: asking for 3 when a category's next level is 3 gives false; categories with
            // no next upgrade, such as maxed ones, pass.
            if ((nextUpgrade != null) && (nextUpgrade.level <= level)) 
            {
                atThisLevel = false;
                break;
            }
        }
        return atThisLevel;
    }
}
