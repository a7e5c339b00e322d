/*
 * Holds the premium horse skins from dynamic data and answers lookups and random draws over them.
 * Each download rebuilds the list, takes each horse's id from its key, and rebuilds a table of
 * running totals that uses each horse's rarity number as a weight. Reading premiumHorseList
 * recomputes every horse's isUnlocked flag, so most queries go through the property rather than
 * the field. The rarity number also maps to a rarity tier by thresholds; smaller numbers mean
 * rarer tiers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class PremiumHorseManager : MonoBehaviour
{
	public static PremiumHorseManager Instance;
	List<PremiumHorse> _premiumHorseList;
	Dictionary<int,string> _premiumHorseTextureNamesByRarity;
	int _maxRareTextureIndex = 0;

	/// <summary>
	/// The getter never returns null: with no data loaded, it creates and keeps an empty list. A
	/// horse counts as unlocked if the user's unlocked textures contain its id or its unlock cost
	/// is zero or less. These flags are refreshed on every read, so they follow changes to the user
	/// data.
	/// </summary>
	public List<PremiumHorse> premiumHorseList
	{
		get
		{
			if(_premiumHorseList != null)
			{
				foreach(var horse in _premiumHorseList)
				{
					var isUnlocked = (UserDataManager.Instance != null && UserDataManager.Instance.userData.unlockedHorseTextures.Contains(horse.id)) || horse.unlockCost <= 0;
						horse.isUnlocked =  (isUnlocked)?true:false;
				}
			}
			else
			{
				_premiumHorseList = new List<PremiumHorse>();
			}
			return _premiumHorseList;
		}
		set { _premiumHorseList = value; }
	}

	public HorseController LastHorseControllerSeen;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Data already present is processed here, and later downloads arrive through the event.
		OnDataDownloaded(TTDynamicData.GetDynamicData());
		TTDynamicData.OnDataDownloaded += OnDataDownloaded;
	}

	void OnDestroy()
	{
		TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
	}

	void OnDataDownloaded (Dictionary<string, JObject> friendlyDictionary)
	{
		Logger.Info("OnDataDownloaded ...","cyan");

		if(friendlyDictionary.ContainsKey("premium_horses"))
		{
			Logger.Info("OnDataDownloaded ... found premium_horses","cyan");

			try
			{
				var horseDict = friendlyDictionary["premium_horses"].ToObject<Dictionary<string, PremiumHorse>>();
				if(horseDict != null)
				{
					// A successful download replaces the whole list. If the key is missing or
					// parsing fails, the previous list stays.
					_premiumHorseList = new List<PremiumHorse>();
					foreach(KeyValuePair<string,PremiumHorse> kv in horseDict)
					{
						var kvPremiumHorse = kv.Value;
						kvPremiumHorse.id = kv.Key;
						_premiumHorseList.Add(kvPremiumHorse);
					}
					GenerateHorseTextureRarityDictionary();
				}
			}
			catch (Exception ex)
			{
				Logger.Exception(ex);
			}
		}
		else
		{
			Logger.Warning("No premium_horses found.");
		}
	}

	void GenerateHorseTextureRarityDictionary()
	{
		if(premiumHorseList != null)
		{
			_maxRareTextureIndex = 0;
			_premiumHorseTextureNamesByRarity = new Dictionary<int,string>();
			foreach(var horse in premiumHorseList)
			{
				// Example: rarities 2, 50 and 300 give keys 2, 52 and 352. A roll from 0 to 351
				// then picks the first horse with a chance of 2 in 352.
				_maxRareTextureIndex += horse.rarity;
				_premiumHorseTextureNamesByRarity.Add(_maxRareTextureIndex, horse.id);
			}
		}
		else
		{
			Logger.Error("NO PREMIUM HORSE TEXTURES FOUND");
		}
	}

	public List<string> GetPremiumHorseTextureNames()
	{
		var names = new List<string>();
		if(premiumHorseList != null)
		{
			foreach(var horse in premiumHorseList)
			{
				Logger.Info(horse.id,"cyan");
				names.Add(horse.id);
			}
		}
		return names;
	}

	public List<PremiumHorse> GetPremiumHorses()
	{
		return premiumHorseList;
	}

	public int GetNumberOfPremiumHorseTextures()
	{
		var count = 0;
		if(premiumHorseList != null)
		{
			count = premiumHorseList.Count;
		}
		return count;
	}

	public PremiumHorse GetPremiumHorseFromId(string name)
	{
		PremiumHorse val = null;
		// Returns null when no horse has that id.
		foreach(var horse in premiumHorseList)
		{
			if(horse.id == name)
			{
				val = horse;
				break;
			}
		}
		return val;
	}

	/// <summary>
	/// Maps each tier to a fixed display colour; any other value stays white.
	/// </summary>
	public Color GetColorFromRarity(PremiumHorseRarity rarity)
	{
		var returnColor = Color.white;
		switch(rarity)
		{
			case PremiumHorseRarity.VERY_COMMON:
			returnColor = UIUtils.GetSpriteColorFromRGB(86,181,222);
			break;
			case PremiumHorseRarity.COMMON:
			returnColor = UIUtils.GetSpriteColorFromRGB(0,88,119);
			break;
			case PremiumHorseRarity.UNCOMMON:
			returnColor = UIUtils.GetSpriteColorFromRGB(159,227,104);
			break;
			case PremiumHorseRarity.SPECIAL:
			returnColor = UIUtils.GetSpriteColorFromRGB(255,224,110);
			break;
			case PremiumHorseRarity.RARE:
			returnColor = UIUtils.GetSpriteColorFromRGB(255,167,74);
			break;
			case PremiumHorseRarity.VERY_RARE:
			returnColor = UIUtils.GetSpriteColorFromRGB(253,89,95);
			break;
			case PremiumHorseRarity.EPIC:
			returnColor = UIUtils.GetSpriteColorFromRGB(157,69,181);
			break;
		}
		return returnColor;
	}

	public PremiumHorseRarity GetRarityFromPremiumHorse(PremiumHorse ph)
	{
		PremiumHorseRarity retRarity = PremiumHorseRarity.VERY_COMMON;
		// Example: a rarity of 15 is above 10 and not above 20, so it gives RARE.
		if(ph.rarity <= 2)
			retRarity = PremiumHorseRarity.EPIC;
		else if(ph.rarity <= 10)
			retRarity = PremiumHorseRarity.VERY_RARE;
		else if(ph.rarity <= 20 )
			retRarity = PremiumHorseRarity.RARE;
		else if(ph.rarity <= 40)
			retRarity = PremiumHorseRarity.SPECIAL;
		else if(ph.rarity <= 80)
			retRarity = PremiumHorseRarity.UNCOMMON;
		else if(ph.rarity <= 250)
			retRarity = PremiumHorseRarity.COMMON;
		else
			retRarity = PremiumHorseRarity.VERY_COMMON;

		return retRarity;
	}

	/// <summary>
	/// Keeps the horses whose tier matches, and, if asked, only those whose refreshed isUnlocked is
	/// false. It picks one of them uniformly. Returns null when nothing matches or no horses are
	/// loaded.
	/// </summary>
	public PremiumHorse GetRandomHorseOfRarity(PremiumHorseRarity rarity,bool onlyGetLockedHorses = false)
	{
		var possibleHorses =  new List<PremiumHorse>();
		PremiumHorse retHorse = null;
				
		if(premiumHorseList != null && premiumHorseList.Count > 0)
		{
			foreach(var ph in premiumHorseList)
			{
				if(GetRarityFromPremiumHorse(ph) == rarity)
				{
					// which horses are we checking?
					if(onlyGetLockedHorses)
					{
						if(!ph.isUnlocked)
						{
							possibleHorses.Add(ph);
						}
					}
					else
					{
						possibleHorses.Add(ph);
					}
				}
			}

			// With an empty candidate list Range returns 0, but that value is used only when the
			// count check passes.
			var rand = UnityEngine.Random.Range(0, possibleHorses.Count);
			if(possibleHorses.Count > 0)
			{
				retHorse = possibleHorses[rand];
			}
		}

		return retHorse;
	}


	public List<string> GetListOfUnlockedHorseTextureNames()
	{
		List<string> unlockTexNames = new List<string>();
		if(premiumHorseList != null)
		{
			foreach(var horse in premiumHorseList)
			{
				if(horse.isUnlocked)
					unlockTexNames.Add(horse.id);
			}
		}
		return unlockTexNames;
	}

	/// <summary>
	/// Returns "Horse_Zebra_White" if the running-total table has never been built. Otherwise it
	/// returns the first horse whose running total is above a roll from 0 up to the total weight.
	/// </summary>
	public string GetRandomPremiumHorseTexture()
	{
		var returnTexName = "Horse_Zebra_White";
		if(_premiumHorseTextureNamesByRarity != null)
		{
			var dictString = string.Empty;
			foreach(var kv in _premiumHorseTextureNamesByRarity)
			{
				dictString += "[" + kv.Key + "] " + kv.Value + "\n";
			}
			Logger.Debug(dictString);

			int choice = UnityEngine.Random.Range(0, _maxRareTextureIndex);
			foreach(var kv in _premiumHorseTextureNamesByRarity)
			{
				if(choice < kv.Key)
				{
					Logger.Info(choice + "  rolled --  GOT THIS ONE -> " + kv.Value, "cyan");
					returnTexName = kv.Value;
					break;
				}
			}
		}
		else
		{
			Logger.Error("Oh no, no premium horse texture");
		}
		return returnTexName;
	}
}
