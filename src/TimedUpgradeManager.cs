/*
 * Runs timed upgrades. It starts them and polls each in-progress one once per second. When
 * UpgradeManager reports one complete, it marks it finished, adds its stat boosts to the horse of
 * that tier and raises OnTimedUpgradeFinished. Start waits for Bootstrap to be ready, resumes
 * upgrades saved in earlier sessions, and then applies time overrides from the
 * "upgrade_time_overrides" block of TTDynamicData, now and on each later download until OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class TimedUpgradeManager : MonoBehaviour
{
    public static TimedUpgradeManager Instance;

    void Awake()
    {
        Instance = this;
    }

    #region TimedUpgradeManager Code
    public delegate void TimedUpgradeFinishedHandler(int tier, string category);
    /// <summary>
    /// Raised for every finish that RaiseUpgradeFinished handles, including when the upgrade or
    /// horse could not be found.
    /// </summary>
    public static event TimedUpgradeFinishedHandler OnTimedUpgradeFinished;

    private IEnumerator Start()
    {
        // Resumes upgrades started in earlier sessions, once the first sync has read the save.
        // Those that finished while the game was closed are completed here immediately.
        while (!Bootstrap.IsReady()) yield return null;
        CheckForAllUpgradesInProgress();

        //subscribe for events.
        OnDataDownloaded(TTDynamicData.GetDynamicData());
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    private void OnDestroy()
    {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    ////////////////////////////////////////////////////////
    //** TTDynamicData Callbacks
    private void OnDataDownloaded(Dictionary<string, Newtonsoft.Json.Linq.JObject> friendlyDictionary)
    {
        // A missing block only logs a warning and changes nothing.
        if (friendlyDictionary.ContainsKey("upgrade_time_overrides"))
        {
            Logger.Info("OnDataDownloaded ... found upgrade_time_overrides", "cyan");

            try
            {
                // time is marked Required.Always, so an entry without time, or with null, makes
                // ToObject throw. The catch below then logs the error, and no override from the
                // block is applied.
                Dictionary<string, DynamicUpgradeTimeOverride> upgradeList =
                    friendlyDictionary["upgrade_time_overrides"].ToObject<Dictionary<string, DynamicUpgradeTimeOverride>>();

                UpdateUpgradeDetailsFromDict(upgradeList);
            }
            catch (System.Exception e)
            {
                Logger.Exception(e);
            }
        }
        else
        {
            Logger.Warning("No upgrade_time_overrides found.");
        }
    }

    public void UpdateUpgradeDetailsFromDict(Dictionary<string, DynamicUpgradeTimeOverride> upgradeList)
    {
        // Each key names one upgrade level; for example, "tier1_upgrade2_level5" splits on '_' and
        // parses to tier 1, upgrade 2, level 5. Keys that do not split into exactly three parts
        // are skipped without a log, while parts that fail to parse log a warning.
        if (upgradeList != null && upgradeList.Count > 0)
        {
            UpgradeManager upgradeManager = UpgradeManager.Instance;
            foreach (var upgrade in upgradeList)
            {
                // If there is no UpgradeManager, every entry logs a warning and is skipped.
                if (upgradeManager != null)
                {                    // key = "tier4_upgrade3_level8"
                    string key = upgrade.Key;
                    string[] keyParts = key.Split('_');
                    if (keyParts.Length == 3)
                    {
                        int tier = -1;
                        int upgradeNumber = -1;
                        int level = -1;
                        int newTimeSeconds = -1;
                        string tierNumber = keyParts[0].Replace("tier", string.Empty);
                        string upgradeNum = keyParts[1].Replace("upgrade", string.Empty);
                        string levelNum = keyParts[2].Replace("level", string.Empty);

                        bool tierParseSuccess = int.TryParse(tierNumber, out tier);
                        bool upgradeParseSuccess = int.TryParse(upgradeNum, out upgradeNumber);
                        bool levelParseSuccess = int.TryParse(levelNum, out level);
                        if (tierParseSuccess && upgradeParseSuccess && levelParseSuccess)
                        {
                            DynamicUpgradeTimeOverride timeOverride = upgrade.Value;
                            if (timeOverride != null)
                            {
                                if (timeOverride.time != null)
                                {
                                    if (timeOverride.time != null) newTimeSeconds = (int)timeOverride.time; 
                                    // The override value is passed to UpgradeManager as
                                    // newTimeSeconds, taken straight from time.
                                    upgradeManager.ChangeTimeOnTimedUpgrade(tier, upgradeNumber, level, newTimeSeconds);
                                }
                            }
                        }
                        else
                        {
                            Logger.Warning("Failed to parse upgrade id for - " + key);
                        }
                    }
                }
                else
                {
                    Logger.Warning("Error parsing timed upgrade - " + upgrade.Key.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Returns true if any category of any available tier is in progress; every pair is checked,
    /// with no early exit.
    /// </summary>
    public bool AreAnyUpgradesInProgress()
    {
        bool ret = false;
        foreach (int tier in RegionDataManager.Instance.AllAvailableTiers())
        {
            List<string> list = UpgradeManager.Instance.GetUpgradesList(tier);
            foreach (string category in list)
            {
                ret |= UpgradeManager.IsUpgradeInProgress(tier, category);
            }
        }
        return ret;
    }

    /// <summary>
    /// UpgradeManager.BeginUpgrade starts the upgrade, and the listener then checks it each second
    /// until it finishes.
    /// </summary>
    public void BeginUpgrade(Upgrade upgrade)
    {
        UpgradeManager.BeginUpgrade(upgrade);
        StartCoroutine(ListenForUpgradeFinish(upgrade.tier, upgrade.category));
    }

    private void CheckForAllUpgradesInProgress()
    {
        foreach (int tier in RegionDataManager.Instance.AllAvailableTiers())
        {
            List<string> list = UpgradeManager.Instance.GetUpgradesList(tier);
            foreach (string category in list)
            {
                StartProcessingForUpgrade(tier, category);
            }
        }
    }

    private void StartProcessingForUpgrade(int tier, string category)
    {
        // CheckIfUpgradeFinished runs here for its side effect: an upgrade whose time ran out
        // while the game was closed is completed at once and gets no listener.
        if (UpgradeManager.IsUpgradeInProgress(tier, category) && !CheckIfUpgradeFinished(tier, category))
        {
            StartCoroutine(ListenForUpgradeFinish(tier, category));
        }
    }

    private bool CheckIfUpgradeFinished(int tier, string category)
    {
        // Returns true both when nothing is in progress, with no event, and when the upgrade has
        // just completed, after it is marked finished and the event is raised.
        bool retFinished = false;
        if (!UpgradeManager.IsUpgradeInProgress(tier, category))
        {
            retFinished = true;
        }
        else if (UpgradeManager.IsUpgradeComplete(tier, category))
        {
            UpgradeManager.MarkUpgradeFinished(tier, category);
            // whileAway is passed as true here on every path, and RaiseUpgradeFinished uses it
            // only in its debug log.
            RaiseUpgradeFinished(tier, category, true);
            retFinished = true;
        }
        return retFinished;
    }

    private IEnumerator ListenForUpgradeFinish(int tier, string category)
    {
        // Checks immediately and then once per second. The coroutine belongs to this component, so
        // Unity stops it if the component is destroyed or its GameObject is deactivated.
        while (true)
        {
            if (CheckIfUpgradeFinished(tier, category))
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public static void RaiseUpgradeFinished(int tier, string category, bool whileAway = false)
    {
        // The upgrade is looked up before AdvanceUpgradeLevel is called, so the boosts and costs
        // used are those of the entry GetNextUpgrade returns at that moment.
        Upgrade upgrade = UpgradeManager.Instance.GetNextUpgrade(tier, category);
        if (upgrade != null)
        {
            Logger.Info(string.Format("Processing timed upgrade [{0},{1},{2}]", upgrade.tier, upgrade.category, upgrade.level), "cyan");

            Horse horse = UserHorseManager.GetHorseByTier(upgrade.tier);

            if (horse != null)
            {
                // Boosts are added to the horse's current attributes. Without a horse for the
                // tier, nothing is added, the level is not advanced and no analytics are sent.
                horse.attr1 += upgrade.boost_attr1;
                horse.attr2 += upgrade.boost_attr2;
                horse.attr3 += upgrade.boost_attr3;
                horse.attr4 += upgrade.boost_attr4;

                UpgradeManager.Instance.AdvanceUpgradeLevel(upgrade.tier,
                                                            upgrade.category);

                // Analytics record a single sink: premium when cost_premium is positive, otherwise
                // cash, even if the cash cost is zero.
                if (upgrade.cost_premium > 0)
                {
                    TTAnalyticsManager.Instance.TrackResourceEvent(
                        "sink", "premium", upgrade.cost_premium, "Upgrade",
                        upgrade.name + upgrade.level);
                }
                else
                {
                    TTAnalyticsManager.Instance.TrackResourceEvent(
                        "sink", "cash", upgrade.cost_cash, "Upgrade",
                        upgrade.name + upgrade.level);
                }
            }
        }
        else
        {
            Logger.Error(string.Format("RaiseUpgradeFinished on an invalid upgrade: [{0},{1}]", tier, category));
        }

        // The event fires even when the upgrade lookup above failed.
        if (TimedUpgradeManager.OnTimedUpgradeFinished != null)
        {
            Logger.Debug("*** OnTimedUpgradeFinished - whileaway=" + whileAway);
            TimedUpgradeManager.OnTimedUpgradeFinished(tier, category);
        }
    }

    #endregion TimedUpgradeManager Code
}


/// <summary>
/// Shape of one entry in "upgrade_time_overrides": a required time value, which becomes
/// newTimeSeconds when the override is applied.
/// </summary>
public class DynamicUpgradeTimeOverride
{
    [JsonProperty(Required = Newtonsoft.Json.Required.Always)]
    public int? time;
}
