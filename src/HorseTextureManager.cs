using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RenmeTec;


/// <summary>
/// Singleton built once from a newline list of type=name entries; each known type fills its own
/// list.
/// </summary>
public class HorseTextureManager
{
	public static HorseTextureManager Instance;

	public ArrayList horseTextures = new ArrayList();
	public ArrayList maneTextures = new ArrayList();
	public ArrayList faceTextures = new ArrayList();
	public ArrayList tailTextures = new ArrayList();
	public ArrayList shirtTextures = new ArrayList();
	public ArrayList saddleTextures = new ArrayList();
	public ArrayList hybridHorseTextures = new ArrayList();
	public ArrayList championshipShirtTextures = new ArrayList();
	
	public HorseTextureManager(string horseTexturesData)
	{
		// Maps each asset-type prefix to the list its names go into; lines with other prefixes are
		// skipped.
		Dictionary<string, ArrayList> assetListsToMine = new Dictionary<string, ArrayList>() { {"Horse", horseTextures }, { "Jockey_Face", faceTextures }, { "Mane", maneTextures }, { "Saddle_Cape", saddleTextures }, { "Shirt", shirtTextures }, { "Tail", tailTextures }, { "Horse_Hybrid", hybridHorseTextures }, { "ChampionshipShirt", championshipShirtTextures } };
		BuildAssetListFromDirectory(horseTexturesData, assetListsToMine);
	}

	public static void Initialize(string horseTexturesData)
	{
		if (Instance == null) 
		{
			Instance = new HorseTextureManager(horseTexturesData);
		}
	}


	// Each line of the data has the form type=name; names of known types are added to their list.
	private void BuildAssetListFromDirectory(string data, Dictionary<string, ArrayList> keysToMine)
	{
        // Each line is cut at every '='; only the first two parts are kept, so a name with '=' in
        // it loses its tail.
        string[] assets = data.Split("\n"[0]);

		foreach (string asset in assets)
		{
			string[] components = asset.Split('=');
			if ( components.Length > 1 )
			{
				string assettype = components[0];
				string assetname = components[1];

				if ( keysToMine.ContainsKey(assettype) )
				{
					keysToMine[assettype].Add(assetname);
				}
			}
		}
	}


	/// <summary>
	/// Picks up to 5 distinct random shirts, never the active horse's jockey colour. Slots stay
	/// null once no such shirt is left to pick.
	/// </summary>
	public string[] GetShirtsForCPUHorses()
	{
		string[] shirts = new string[5];

		/////////////
		// populate 5 shirts (random)
		//
		int index = 0;
		// Loops until 5 picks are accepted or no usable shirt is left (for example 4 names, one of
		// them the player's colour).
		while ( index < 5 )
		{
			if ( shirtTextures.Cast<string>().Any(name => name != UserHorseManager.GetActiveHorse().jockeycolor && Array.IndexOf(shirts, name) < 0) )
			{
				int randomIndex = UnityEngine.Random.Range(0, shirtTextures.Count);
				string shirt = shirtTextures[randomIndex].ToString();
				
				/////////////
				// make sure not in our array already
				// and not user horse
				//
				bool isSafe = true;
				//ACTIVE HORSE CHECK, WAS USER HORSE
				if ( UserHorseManager.GetActiveHorse().jockeycolor == shirt )
				{
					isSafe = false;
				}
				else
				{
					for ( int j = 0; j < shirts.Length; j++ ) 
					{
						if ( shirts[j] == shirt )
						{
							isSafe = false;
							break;
						}
					}
				}
				
				/////////////
				// if we're safe, add it
				//
				if ( isSafe == true )
				{
					shirts[index] = shirt;
					index ++;
				}
			}
			else
			{
				break;
			}
		}
		
		return shirts;
	}
	/// <summary>
	/// Same picking rule as GetShirtsForCPUHorses, drawn from the championship shirt list.
	/// </summary>
	public string[] GetChampionshipShirtsForCPUHorses()
	{
		string[] shirts = new string[5];

		/////////////
		// populate 5 shirts (random)
		//
		int index = 0;
		while ( index < 5 )
		{
			if ( championshipShirtTextures.Cast<string>().Any(name => name != UserHorseManager.GetActiveHorse().jockeycolor && Array.IndexOf(shirts, name) < 0) )
			{
				int randomIndex = UnityEngine.Random.Range(0, championshipShirtTextures.Count);
				string shirt = championshipShirtTextures[randomIndex].ToString();
				
				/////////////
				// make sure not in our array already
				// and not user horse
				//
				bool isSafe = true;
				//ACTIVE HORSE CHECK, WAS USER HORSE
				if ( UserHorseManager.GetActiveHorse().jockeycolor == shirt )
				{
					isSafe = false;
				}
				else
				{
					for ( int j = 0; j < shirts.Length; j++ ) 
					{
						if ( shirts[j] == shirt )
						{
							isSafe = false;
							break;
						}
					}
				}
				
				/////////////
				// if we're safe, add it
				//
				if ( isSafe == true )
				{
					shirts[index] = shirt;
					index ++;
				}
			}
			else
			{
				break;
			}
		}
		
		return shirts;
	}
	/// <summary>
	/// Same picking rule over the championship and regular shirt lists combined; a name in both
	/// lists is twice as likely to be drawn.
	/// </summary>
	public string[] GetShirtsForFakeOnlineHorses()
	{
		string[] shirts = new string[5];

		/////////////
		// populate 5 shirts (random)
		//
		int index = 0;
		ArrayList arrayToUse = new ArrayList(championshipShirtTextures);
		foreach(string shirtOption in shirtTextures)
		{
			arrayToUse.Add(shirtOption);
		}
		while ( index < 5 )
		{
			if ( arrayToUse.Cast<string>().Any(name => name != UserHorseManager.GetActiveHorse().jockeycolor && Array.IndexOf(shirts, name) < 0) )
			{
				int randomIndex = UnityEngine.Random.Range(0, arrayToUse.Count);
				string shirt = arrayToUse[randomIndex].ToString();
				
				/////////////
				// make sure not in our array already
				// and not user horse
				//
				bool isSafe = true;
				//ACTIVE HORSE CHECK, WAS USER HORSE
				if ( UserHorseManager.GetActiveHorse().jockeycolor == shirt )
				{
					isSafe = false;
				}
				else
				{
					for ( int j = 0; j < shirts.Length; j++ ) 
					{
						if ( shirts[j] == shirt )
						{
							isSafe = false;
							break;
						}
					}
				}
				
				/////////////
				// if we're safe, add it
				//
				if ( isSafe == true )
				{
					shirts[index] = shirt;
					index ++;
				}
			}
			else
			{
				break;
			}
		}
		
		return shirts;
	}
}
