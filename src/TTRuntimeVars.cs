/*
 * Keeps server-tunable game settings in a singleton component. Awake fills Variables with the
 * defaults from TTRuntimeVars' field initializers, applies any dynamic data already on hand, and
 * then subscribes so that each later download replaces them. OnDataDownloaded parses the
 * "runtime_vars" and "purchase_behaviour" sections separately with Json.NET. A missing or
 * unparseable section is only logged, and the previous object stays in place. The JsonProperty
 * Required settings on the data classes decide which keys a payload must contain to be accepted.
 */
using Newtonsoft.Json;
using TTWebServices;
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class TTRuntime : MonoBehaviour {

	public static TTRuntime Instance;

	#region Variables
	public TTRuntimeVars Variables;
	#endregion

    #region Purchase Behavior
    public TTPurchaseBehaviour PurchaseBehaviour;
    #endregion

	/// <summary>
	/// Set to true only after a "runtime_vars" section parses. The defaults built in Awake leave it
	/// false, and nothing shown resets it.
	/// </summary>
	public bool IsReady
	{
		get;
		set;
	}
	
	void Awake()
	{
		Instance = this;
        Variables = new TTRuntimeVars();

    	// The cached data is applied before subscribing, so data that finished downloading before
    	// this component woke is still used.
    	OnDataDownloaded(TTDynamicData.GetDynamicData());
		TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
    {
        if (friendlyDictionary.ContainsKey("runtime_vars"))
        {
			Logger.Info("OnDataDownloaded ... found runtime_vars", "cyan");

            try
            {
                // Json.NET throws if any Required.Always field is absent. The catch below then
                // keeps the current Variables, so one missing key rejects the whole section rather
                // than mixing new and old values.
                TTRuntimeVars vars = friendlyDictionary["runtime_vars"].ToObject<TTRuntimeVars>();

                if (vars != null)
                {
                    Variables = vars;
                    IsReady = true;
                }                
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }
        else
        {
            Logger.Warning("No runtime_vars found in OnDataDownloaded");
        }
        if(friendlyDictionary.ContainsKey("purchase_behaviour"))
        {
			Logger.Info("OnDataDownloaded ... found purchase_behaviour", "cyan");

            try
            {
                // Awake creates no default TTPurchaseBehaviour, so this holds only what a
                // successful parse assigns. A failed or missing section leaves the earlier value,
                // or nothing, in place.
                this.PurchaseBehaviour = friendlyDictionary["purchase_behaviour"].ToObject<TTPurchaseBehaviour>();            
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }
        else
        {
            Logger.Warning("No purchase_behaviour found in OnDataDownloaded");
        }
    }


	 void OnDestroy()
	{
		TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
	}

    /// <summary>
    /// Turns a runtime string, such as the race deal dates, into a TTDateTime. Any string TryParse
    /// rejects yields the caller's fallback.
    /// </summary>
    public TTDateTime GetRuntimeDateTime(string strVal, TTDateTime fallback)
    {
        TTDateTime result = new TTDateTime(DateTime.Now);

        // TryParse must assign its out argument, so the DateTime.Now value above never reaches the
        // caller.
        bool parsed = TTDateTime.TryParse(strVal, out result);

        if (!parsed)
        {
            result = fallback;
        }

        return result;
    }

}

/// <summary>
/// Fields marked Required.Always must appear in the downloaded JSON. For those fields the
/// initializer values are used only in the offline defaults that TTRuntime.Awake constructs.
/// Required.Default fields may be left out, and then they keep their initializer.
/// </summary>
public class TTRuntimeVars
{
	[JsonProperty(Required = Required.Always)]
	public bool oneUpgradeAtATime;

	[JsonProperty(Required = Required.Always)]
	public int latestAppleVersion;

	[JsonProperty(Required = Required.Always)]
	public int latestAndroidVersion;

	[JsonProperty(Required = Required.Always)]
	public bool forceUpgradeAppleVersion;

	[JsonProperty(Required = Required.Always)]
	public bool forceUpgradeAndroidVersion;

	[JsonProperty(Required = Required.Default)]
	public bool forceLevelFourUpgradesForMajors = false;
	
	[JsonProperty(Required = Required.Default)]
	public bool forceLevelFiveUpgradesForMajors = false;

	[JsonProperty(Required = Required.Default)]
	public bool interstitialsForNonPayers = false;

	[JsonProperty(Required = Required.Default)]
	public bool allowDoubleWinningsForPayers = false;

	[JsonProperty(Required = Required.Default)]
	public bool allowDoubleWinningsForNonPayers = false;

	/// <summary>
	/// For example, if a payload omits this key, the whole TTRuntimeVars parse fails. The value 12
	/// survives only because Variables was never replaced.
	/// </summary>
	[JsonProperty(Required = Required.Always)]
	public int maxWatchToEarnPerSession = 12;

	[JsonProperty(Required = Required.Always)]
	public int minBetweenEnergyRecharge = 10;

	[JsonProperty(Required = Required.Always)]
	public float dynamicDifficultyBump = 2;

	[JsonProperty(Required = Required.Always)]
	public string raceDealStartDate = "2016-05-01 00:00:00Z";

	[JsonProperty(Required = Required.Always)]
	public string raceDealEndDate = "2016-05-03 00:00:00Z";

	[JsonProperty(Required = Required.Always)]
	public string raceDealRaceId = "derby";

	[JsonProperty(Required = Required.Always)]
	public string raceDealRaceName = "DERBY";

	[JsonProperty(Required = Required.Always)]
	public float stakesCpuBaseAttr1 = 5;
	
	[JsonProperty(Required = Required.Always)]
	public float stakesCpuBaseAttr2 = 5;
	
	[JsonProperty(Required = Required.Always)]
	public float stakesCpuBaseAttr3 = 5;

	[JsonProperty(Required = Required.Always)]
	public float stakesCpuBaseAttr4 = 5;
	
	[JsonProperty(Required = Required.Always)]
	public float stakesBaseDifficultyMult = 5;

	[JsonProperty(Required = Required.Always)]
	public bool shouldShowLowerPriceOffers = true;

	// This term is not used by itself, instead a combination of zoom 
	// leve greater than 2 and no args and raceindex = 0, is our new
	// signal to use the new raceselect data format.
	[JsonProperty(Required = Required.Always)]
	public bool shouldUseNewMap = true;

	[JsonProperty(Required = Required.Always)]
	public bool enableAdsForEnergy = true;

	[JsonProperty(Required = Required.Always)]
	public bool enableAdsForMysteryBox = true;

	[JsonProperty(Required = Required.Always)]
	public bool enableAdsForFoalToAdult = true;

	[JsonProperty(Required = Required.Always)]
	public string debugExperimentName = "offline";

	[JsonProperty(Required = Required.Default)]
	public int tapjoyButtonPlacementPremium = 10;

	[JsonProperty(Required = Required.Default)]
	public int tapjoyButtonPlacementCash = 10;

	[JsonProperty(Required = Required.Default)]
	public int runtimeDataVersion = 1;

	// Horse trade scene
	[JsonProperty(Required = Required.Always)]
	public float exchangeRateHorsehoesPerDollar = .2f;
	[JsonProperty(Required = Required.Always)]
	public float exchangeRateCashPerDollar = 560f;

	// Buy backs
	[JsonProperty(Required = Required.Default)]
	public int wagerBuyBackTimesPerDay = 10;
	[JsonProperty(Required = Required.Default)]
	public float wagerBuyBackPercentage = .5f;
	[JsonProperty(Required = Required.Default)]
	public int wagerBuyBackCap = 150000;

	// Minimum amount of time a user must wait on a tab before score is awarded (after event is completed)
	// Version 1 was event end
	[JsonProperty(Required = Required.Default)]
	public int leaderboardExpirationAwardWaitMinutes = 60;

	[JsonProperty(Required = Required.Default)]
	public bool allInBetsAllowed = true;
	[JsonProperty(Required = Required.Default)]
	public int allInBetCooldownInMinutes = 60;
	[JsonProperty(Required = Required.Default)]
	public int allInBetPremiumCost = 10;
	/// <summary>
	/// Declared uint, so the JSON value must be a non-negative integer that fits in 32 bits, or the
	/// section fails to convert.
	/// </summary>
	[JsonProperty(Required = Required.Default)]
	public uint allInBetCap = 10000000;

	// All In Version 2 introduces the idea of daily limits.  If we consider this stable then we will remove the original all in
	// idea and all ties to it.
	[JsonProperty(Required = Required.Default)]
	public bool allInBetsAllowedVersionTwo = true;
}

/// <summary>
/// The field names use the JSON keys directly. Only confirm_purchases must be present; the two
/// other flags default to true when absent.
/// </summary>
public class TTPurchaseBehaviour
{
    [JsonProperty(Required = Required.Always)]
    public bool confirm_purchases;

    [JsonProperty(Required = Required.Default)]
    public bool show_free_horseshoes_button = true;

    [JsonProperty(Required = Required.Default)]
    public bool force_horsetrade_iap = true;
}
