using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// Singleton that holds horse templates read from tier data, keyed by the first two fields joined.
/// </summary>
public class HorseTypeManager
{
	public static HorseTypeManager Instance;


	private Hashtable horseTable;


	public HorseTypeManager()
	{

	}

	public static void Initialize()
	{
		if ( Instance == null )
		{
			Instance = new HorseTypeManager();
			Instance.PopulateHorseTypes();
		}
	}

	private void PopulateHorseTypes()
	{
		horseTable = new Hashtable();


		// Parse horse tier level data contained within a string. 
		
		string horsePopulateData = GameData.GetHorseTierData();
		
		// Each row is fields split by '~': key parts, four attributes, cost, currency and max
		// form, read up to index 8.
		string[] horses = horsePopulateData.Split("\n"[0]);
		
		foreach(string horsedata in horses)
		{
			string[] horserow = horsedata.Split('~');
			
			// Only rows with every field AddHorse reads, up to index 8, are added; a short or blank
			// row, such as the one after a closing newline, is skipped.
			if (horserow.Length > 8)
			{
				this.AddHorse(horserow);
			}
		}
	}
	

	private void AddHorse(string[] data)
	{
		// Minimum attributes start equal to the base ones.
		Horse horse = new Horse(1);
		horse.attr1 = Helpers.IntFromString(data[2]);
		horse.attr2 = Helpers.IntFromString(data[3]);
		horse.attr3 = Helpers.IntFromString(data[4]);
		horse.attr4 = Helpers.IntFromString(data[5]);
		horse.attr5 = 0.0f;
		horse.minAttr1 = horse.attr1;
		horse.minAttr2 = horse.attr2;
		horse.minAttr3 = horse.attr3;
		horse.minAttr4 = horse.attr4;
		horse.cost = Helpers.IntFromString(data[6]);
		horse.costcurrency = data[7];
		horse.maxForm = Helpers.IntFromString(data[8]);
		
		// Key is data[0]+data[1] with no separator, for example "A"+"12" gives "A12". A repeated
		// key throws on Add.
		horseTable.Add(data[0]+data[1], horse);    
	}


	/// <summary>
	/// Returns a new Horse with the template values copied. An unknown key logs an error and still
	/// returns a default horse with a random name.
	/// </summary>
	public Horse GetHorseFromKey(string key)
	{
		// We need to _deep copy_ this horse, as this function returns a horse that will actually be USED by the player.
		// This guarantees that there will be no dependency upon the type manager's version of the horse, which should never change.


		Horse newHorse = new Horse(1);

		if (horseTable.ContainsKey(key))
		{
			Horse templateHorse = ( horseTable[key] as Horse );

			newHorse.attr1 = templateHorse.attr1;
			newHorse.attr2 = templateHorse.attr2;
			newHorse.attr3 = templateHorse.attr3;
			newHorse.attr4 = templateHorse.attr4;
			newHorse.attr5 = 0;
			newHorse.maxForm = templateHorse.maxForm;
			newHorse.cost = templateHorse.cost;
			newHorse.costcurrency = templateHorse.costcurrency;
		}
		else
		{
			Logger.Error("ACK! Failed to get horse key " + key);
		}

		// don't forget to generate a new random name too
		newHorse.name = newHorse.GenerateHorseName();

		return newHorse;
	}


	/// <summary>
	/// The foal takes breed, stats, tier and mane/tail from horseOne and only jockey details from
	/// userHorse.
	/// </summary>
	public Horse GetNewBredHorse(Horse horseOne, Horse userHorse)
	{
		var newHorse = new Horse(1);

		//Breed Info
		newHorse.breed = horseOne.breed;
		newHorse.horsecolor = horseOne.horsecolor;

		//Horse Attributes		
		newHorse.attr1 = horseOne.attr1;
		newHorse.attr2 = horseOne.attr2;
		newHorse.attr3 = horseOne.attr3;
		newHorse.attr4 = horseOne.attr4;
		newHorse.attr5 = 0;
		newHorse.maxForm = horseOne.maxForm;

		newHorse.minAttr1 = horseOne.minAttr1;
		newHorse.minAttr2 = horseOne.minAttr2;
		newHorse.minAttr3 = horseOne.minAttr3;
		newHorse.minAttr4 = horseOne.minAttr4;

		//Jockey Info
		newHorse.jockeycolor = userHorse.jockeycolor;
		newHorse.jockeyname = userHorse.jockeyname;
		newHorse.jockeyskin = userHorse.jockeyskin;

		//Equipment
		newHorse.mane = horseOne.mane;
		newHorse.tail = horseOne.tail;

		//Tier
		newHorse.tier = horseOne.tier;

		//Bred Specific Info
		newHorse.lifeStage = 	Horse.LifeStage.FOAL;
		newHorse.bornDate = TTDateTime.Now;
		newHorse.completedSecretTrainingOne = false;
		newHorse.completedSecretTrainingTwo = false;
		newHorse.totalTrainingSessions = 0;
		// Adulthood comes 24 hours per tier after birth: tier 1 gives 24h, tier 3 gives 72h.
		newHorse.adultDate = TTDateTime.Now.AddHours(24*(newHorse.tier-1)+24);
		newHorse.ComputeMaxAttributeValues();


		return newHorse;
	}




	/// <summary>
	/// Makes numUnique "first second" names with no first or second part used twice. The data must
	/// hold at least numUnique of each, or the retry loops never end.
	/// </summary>
	public string[] GetUniqueHorseNames(int numUnique)
	{
		string horsePopulateData = GameData.GetHorseNameData();

		ArrayList firstNameOptions = new ArrayList();
		ArrayList secondNameOptions = new ArrayList();


		if ( horsePopulateData != null )
		{
			string[] horses = horsePopulateData.Split("\n"[0]);
			
			foreach(string horsedata in horses)
			{
				string[] horserow = horsedata.Split('=');
				
				// A row with no '=' has one part and falls through both checks; a row keyed
				// "first" or "second" with no '=' would throw.
				if (horserow.Length > 0)
				{
					if ( horserow[0] == "first" )
					{
						firstNameOptions.Add(horserow[1]);
					}
					else if ( horserow[0] == "second" )
					{
						secondNameOptions.Add(horserow[1]);
					}
				}
			}
		}


		// build these bad boys
		string[] names = new string[numUnique];
		
		
		/////
		// just random it, it better work. 
		// 
		//
		System.Collections.Generic.List<string> firstNames = new System.Collections.Generic.List<string>();
		System.Collections.Generic.List<string> secondNames = new System.Collections.Generic.List<string>();
		
		int firstIndex = UnityEngine.Random.Range(0, firstNameOptions.Count);
		int secondIndex = UnityEngine.Random.Range(0, secondNameOptions.Count);
		// Throws if either name list is empty.
		string firstName = firstNameOptions[firstIndex].ToString();
		string secondName = secondNameOptions[secondIndex].ToString();
		names[0] = firstName + " " + secondName;
		
		firstNames.Add(firstName);
		secondNames.Add(secondName);
		
		int retries = 0;
		
		for (int i = 1; i < numUnique; i ++ )
		{
			while ( firstNames.Contains(firstName) )
			{
				firstIndex = UnityEngine.Random.Range(0, firstNameOptions.Count);
				firstName = firstNameOptions[firstIndex].ToString();
				retries++;
			}
			firstNames.Add(firstName);
			
			while ( secondNames.Contains(secondName) )
			{
				secondIndex = UnityEngine.Random.Range(0, secondNameOptions.Count);
				secondName = secondNameOptions[secondIndex].ToString();
				retries++;
			}
			secondNames.Add(secondName);
			
			names[i] = firstName + " " + secondName;
		}
		
		// Retry count and names are joined into this string only; it is never returned.
		string summary = retries + " cycles to get: ";
		
		for ( int i = 0; i < names.Length; i ++ )
		{
			summary = summary + names[i] + ", ";
		}
		
		return names;
	}
}
