/*
 * Applies remote reward overrides to mission definitions held by RegionDataManager. Awake
 * processes whatever dynamic data is already present, then runs again on each later download. The
 * "mission_reward_overrides" object is read as a map from keys such as tier0_major_race0 to reward
 * amounts. Each key is split into a tier, a race type and a race index. These select a region, one
 * of its mission dictionaries and one mission, whose reward is then replaced.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class MissionOverrideManager : MonoBehaviour
{
	public static MissionOverrideManager Instance;

	void Awake()
	{
		Instance = this;
		OnDataDownloaded(TTDynamicData.GetDynamicData());
		TTDynamicData.OnDataDownloaded += OnDataDownloaded;
	}

	void OnDestroy()
	{
		TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
	}

	void OnDataDownloaded (Dictionary<string, JObject> friendlyDictionary)
	{
		if(friendlyDictionary.ContainsKey("mission_reward_overrides"))
		{
			Logger.Info("OnDataDownloaded ... found mission_reward_overrides", "cyan");
			try
			{
				// If the values cannot be read as integers, ToObject throws; the exception is
				// logged and nothing from this download is applied.
				var overrideDict = friendlyDictionary["mission_reward_overrides"].ToObject<Dictionary<string, int>>();
				UpdateMissionDetailsFromDict(overrideDict);
			}
			catch (Exception ex)
			{
				Logger.Exception(ex);
			}
		}
		else
		{
			Logger.Warning("No mission_reward_overrides found.");
		}
	}

	public void UpdateMissionDetailsFromDict(Dictionary<string, int> missionList)
	{
		// missionList keys are in the format - tier0_major_race0

		RegionDataManager regionDataMan = RegionDataManager.Instance;
		if(missionList != null && missionList.Count > 0 && regionDataMan != null)
		{
			foreach(KeyValuePair<string, int> kv in missionList)
			{
				string key = kv.Key;
				int amount = kv.Value;

				// Example: "tier2_circuit_race5" splits into three parts, giving tier 2, type
				// circuit and index 5. A key with more or fewer underscores is logged and skipped.
				string[] splitKey = key.Split('_');
				if(splitKey.Length == 3)
				{
					//parse
					int tier = -1;
					int raceIdx = -1;

					string tierStr = splitKey[0].Replace("tier", string.Empty);
					string raceType = splitKey[1];
					string raceStr = splitKey[2].Replace("race", string.Empty);

					bool tierGood = Int32.TryParse(tierStr, out tier);
					// The type must pass IsStringRaceType, and it must also match a case in the
					// switch below; a type that passes the check but has no case changes nothing.
					bool raceTypeGood = RaceType.IsStringRaceType(raceType);
					bool raceGood = Int32.TryParse(raceStr, out raceIdx);

					if(tierGood && raceGood && raceTypeGood)
					{
						// Without a region for the parsed tier, the key is logged and skipped.
						RegionData trackRegion = regionDataMan.GetRegionDataForTier(tier);
						if(trackRegion != null)
						{
							switch(raceType)
							{
								case "championship":
									SafelyModifyMission(trackRegion.ChampionshipRaces, raceIdx, amount);
									break;
								case "circuit":
									SafelyModifyMission(trackRegion.CircuitRaces, raceIdx, amount);
									break;
								case "ftue":
									SafelyModifyMission(trackRegion.FTUERaces, raceIdx, amount);
									break;
								case "major":
									SafelyModifyMission(trackRegion.MajorRaces, raceIdx, amount);
									break;
								case "onlinestakes":
									SafelyModifyMission(trackRegion.OnlineStakesRaces, raceIdx, amount);
									break;
								case "training":
									SafelyModifyMission(trackRegion.TrainingRaces, raceIdx, amount);
									break;
								case "seasonal":
									SafelyModifyMission(trackRegion.SeasonalRaces, raceIdx, amount);
									break;
								default:
								break;

							}
						}
						else
						{
							Logger.Warning("No region data found for tier " + tier);
						}
					}
					else
					{
						Logger.Warning("Failed to parse mission id - " + key);
					}
				}
				else
				{
					Logger.Warning("Error parsing mission override - " + kv.Key.ToString());
				}
			}
		}
	}

	void SafelyModifyMission(Dictionary<int, Mission> dictionary, int raceIdx, int amount)
	{
		var mission = new Mission();

		// Only missions that already exist are changed; an unknown index adds nothing. Writing the
		// mission back into the dictionary keeps the change even if Mission is a value type.
		if(dictionary.ContainsKey(raceIdx))
		{
			mission = dictionary[raceIdx];
			mission.reward = (uint)amount;
			dictionary[raceIdx] = mission;
		}
	}
}
