/*
 * Loads mystery box definitions from tilde-separated game data and picks boxes by weighted random
 * draw within a class. Awake creates the empty list, and Start fills it. Until Start runs,
 * GetBoxFromClass finds nothing and returns an empty MysteryBox. A parsed line can give a box
 * cash, premium and horse-skin rewards. Horse skins are drawn from PremiumHorseManager when the
 * box is loaded, with the rarity chosen from the box class. The class also tracks a daily crown
 * box timer based on the user's last claim date.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;

public class MysteryBoxManager : MonoBehaviour
{
	public static MysteryBoxManager Instance;
	public static int MAX_CROWNS = 10;

	void Awake()
	{
		Instance = this;
		_mysteryBoxDefinitions = new List<MysteryBox>();
	}
	// Use this for initialization
	void Start ()
	{
		LoadMysteryBoxData();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Returns the seconds left until one day has passed since the last crown box claim, or -1 once
	/// it has. Example: if a day is 86400 seconds and the claim was 80000 seconds ago, the result
	/// is 6400.
	/// </summary>
	public int GetSecondsUntilCrownBoxAvailable()
	{
		int secsUntil = -1;

		var timeSinceBox = TTDateTime.Now - UserDataManager.Instance.userData.lastCrownBoxClaimDate;
		var deltaSeconds = TTConstants.SECONDS_PER_DAY;

		if(timeSinceBox.TotalSeconds < deltaSeconds)
		{
			secsUntil = deltaSeconds - Convert.ToInt32(timeSinceBox.TotalSeconds);
		}
		return secsUntil;
	}

	/// <summary>
	/// Moves the claim date back by secs, which shortens the wait by the same amount; a negative
	/// value makes the wait longer.
	/// </summary>
	public void ReduceMysteryBoxTimer(int secs)
	{
		var currentDate = UserDataManager.Instance.userData.lastCrownBoxClaimDate;
		currentDate = currentDate.AddSeconds(-secs);
		UserDataManager.Instance.userData.lastCrownBoxClaimDate = currentDate;
	}

	List<MysteryBox> _mysteryBoxDefinitions;
	void LoadMysteryBoxData()
	{
		var fileText = GameData.GetMysterBoxData();
		// "\n"[0] is the newline character. Lines split on it keep any carriage return at the end
		// of their last field.
		string[] allLines = fileText.Split("\n"[0]);
		foreach(var line in allLines)
		{
			string[] splitLine = line.Split('~');
			// Only lines with at least nine fields are used, because field 8 is read below; blank
			// or short lines are skipped.
			if(splitLine.Length > 8)
			{
				var mysteryBox = CreateMysteryBoxFromLine(splitLine);
				// add it to the list
				_mysteryBoxDefinitions.Add(mysteryBox);
			}
		}
	}


	/// <summary>
	/// Field layout read here: 0 is the id, 1 the class name, 2 and 3 the cash amount and sprite, 4
	/// and 5 the premium amount and sprite, 6 the weight, and 8 a non-empty marker that asks for a
	/// horse skin.
	/// </summary>
	private MysteryBox CreateMysteryBoxFromLine(string[] line)
	{
		var mysteryBox = new MysteryBox();
		mysteryBox.CollectibleRewards = new List<CollectibleReward>();
		
		mysteryBox.Id = line[0];
		mysteryBox.Class = GetClassFromString(line[1]);

		// cash
		if(line[2] != string.Empty)
		{
			var cashImgReward = new CollectibleReward();
			cashImgReward.Amount = Helpers.IntFromString(line[2]);
			
			var coinCollectible = new Collectible();
			coinCollectible.ItemType = CollectibleType.Cash;
			coinCollectible.SpriteName = line[3];
			
			cashImgReward.Item = coinCollectible;
			
			mysteryBox.CollectibleRewards.Add(cashImgReward);
		}

		// EinG
		if(line[4] != string.Empty)
		{
			var eingImgReward = new CollectibleReward();
			eingImgReward.Amount = Helpers.IntFromString(line[4]);
			
			var eingCollectible = new Collectible();
			eingCollectible.ItemType = CollectibleType.Premium;
			eingCollectible.SpriteName = line[5];
			
			eingImgReward.Item = eingCollectible;
			
			mysteryBox.CollectibleRewards.Add(eingImgReward);
		}

		//art
		if(!string.IsNullOrEmpty(line[8]))
		{
			// trying to get a horse skin

			PremiumHorseRarity rarity = ConvertCollectibleClassToHorseRarity(mysteryBox.Class);
			// The skin is fixed once, at load time, and comes only from locked horses. If no
			// locked horse of that rarity is loaded, the box gets no skin reward.
			// PremiumHorseManager.Instance must already be set when this runs.
			var horseSkin = PremiumHorseManager.Instance.GetRandomHorseOfRarity(rarity,true);
			
			if(horseSkin != null)
			{
				var horseSkinImgReward = new CollectibleReward();
				horseSkinImgReward.Amount = 1;

				var horseSkinCollectible = new Collectible();
				horseSkinCollectible.ItemType = CollectibleType.HorseSkin;
				horseSkinCollectible.SpriteName = horseSkin.id;
				horseSkinCollectible.HorseSkin = horseSkin;
				
				horseSkinImgReward.Item = horseSkinCollectible;
				
				mysteryBox.CollectibleRewards.Add(horseSkinImgReward);
			}
		}

		//weight
		mysteryBox.Weight = Helpers.IntFromString(line[6]);

		return mysteryBox;
	}

	/// <summary>
	/// Each class has three outcomes from a roll of 0 to 99. Below 10 gives its top rarity (10%),
	/// 10 to 34 its middle rarity (25%), and 35 or more its base rarity (65%). Example: Gold with a
	/// roll of 20 gives SPECIAL.
	/// </summary>
	private PremiumHorseRarity ConvertCollectibleClassToHorseRarity(CollectibleClass colClass)
	{
		var rarity = PremiumHorseRarity.VERY_COMMON;
		var randVal = UnityEngine.Random.Range(0,100);

		switch (colClass) {
		case CollectibleClass.Basic:
			rarity = PremiumHorseRarity.VERY_COMMON;
			if(randVal < 10)
				rarity = PremiumHorseRarity.UNCOMMON;
			else if(randVal < 35)
				rarity = PremiumHorseRarity.COMMON;
			break;
		case CollectibleClass.Silver:
			rarity = PremiumHorseRarity.COMMON;
			if(randVal < 10)
				rarity = PremiumHorseRarity.SPECIAL;
			else if(randVal < 35)
				rarity = PremiumHorseRarity.UNCOMMON;
			break;
		case CollectibleClass.Gold:
			rarity = PremiumHorseRarity.UNCOMMON;
			if(randVal < 10)
				rarity = PremiumHorseRarity.RARE;
			else if(randVal < 35)
				rarity = PremiumHorseRarity.SPECIAL;
			break;
		case CollectibleClass.Platinum:
			rarity = PremiumHorseRarity.SPECIAL;
			if(randVal < 10)
				rarity = PremiumHorseRarity.VERY_RARE;
			else if(randVal < 35)
				rarity = PremiumHorseRarity.RARE;
			break;
		case CollectibleClass.Legendary:
			rarity = PremiumHorseRarity.RARE;
			if(randVal < 10)
				rarity = PremiumHorseRarity.EPIC;
			else if(randVal < 35)
				rarity = PremiumHorseRarity.VERY_RARE;
			break;
		}

		return rarity;
	}

	/// <summary>
	/// Matching ignores case; any unknown name, including an empty field, falls back to Basic.
	/// </summary>
	private CollectibleClass GetClassFromString(string str)
	{
		var colClass = CollectibleClass.Basic;
		switch(str.ToLower())
		{
			case "silver": colClass = CollectibleClass.Silver; break;
			case "gold": colClass = CollectibleClass.Gold; break;
			case "platinum": colClass = CollectibleClass.Platinum; break;
			case "legendary": colClass = CollectibleClass.Legendary; break;
			case "basic":
			default:
			colClass = CollectibleClass.Basic;
			break;
		}
		return colClass;
	}

	public MysteryBox GetBoxFromClass(CollectibleClass colclass)
	{
		// Keys are running weight totals. Example: weights 3 and 5 give keys 3 and 8; a roll of
		// 0-2 picks the first, 3-7 the second. A box of weight 0 could never be picked and is left
		// out.
		int totalWeight = 0;
		var weightedClassList = new Dictionary<int,MysteryBox>();
		foreach(var box in _mysteryBoxDefinitions)
		{
			if(box.Class == colclass && box.Weight > 0)
			{
				totalWeight += box.Weight;
				weightedClassList.Add(totalWeight, box);
			}
		}

		var retBox = new MysteryBox();
		// If no box of this class has positive weight, totalWeight is 0 and Range returns 0. No
		// key matches, so a new empty MysteryBox is returned.
		int choice = UnityEngine.Random.Range(0, totalWeight);
		foreach(var kv in weightedClassList)
		{
			if(choice < kv.Key)
			{
				retBox = kv.Value;
				Logger.Info("[MysteryBox] Keno Ball Number is -> " + choice + ", returning " + retBox.Id,"cyan");
				break;
			}
		}

		return retBox;
	}

	#region Specialized Box Getters

	public MysteryBox GetProgressiveBonusBoxForUser()
	{
		Logger.Warning("THIS SHOULD BE A BOX BASED ON USER CONSEC DAYS PLAYED!");
		return GetBoxFromClass(CollectibleClass.Silver);
	}

	/// <summary>
	/// Draws from 0 to 9. A 9 gives Gold (10%), 7 or 8 give Silver (20%), and 0 to 6 give Basic
	/// (70%).
	/// </summary>
	public CollectibleClass GetHudMysteryBoxLevel()
	{
		var cclass = CollectibleClass.Basic;
		var randClass = UnityEngine.Random.Range(0,10);

		if(randClass == 9)
			cclass = CollectibleClass.Gold;
		else if(randClass >= 7)
			cclass = CollectibleClass.Silver;
		else
			cclass = CollectibleClass.Basic;

		Logger.Debug("BOX CLASS = " + cclass.ToString());

		return cclass;
	}

	#endregion
}
