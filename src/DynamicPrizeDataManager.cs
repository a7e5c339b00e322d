using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The prize wheel's prizes from the dynamic data section "prizes": {"free": [...], "premium": [...]},
/// each list in wheel slot order (14 slots).
/// </summary>
public class DynamicPrizeDataManager : MonoBehaviour
{
	public static DynamicPrizeDataManager Instance;

	private List<DynamicPrize> _freePrizes = new List<DynamicPrize>();
	private List<DynamicPrize> _premiumPrizes = new List<DynamicPrize>();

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

	void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
	{
		if (friendlyDictionary.ContainsKey("prizes"))
		{
			try
			{
				// Both lists are read before either is replaced, so a bad section keeps the old prizes.
				List<DynamicPrize> free = friendlyDictionary["prizes"]["free"].ToObject<List<DynamicPrize>>();
				List<DynamicPrize> premium = friendlyDictionary["prizes"]["premium"].ToObject<List<DynamicPrize>>();
				_freePrizes = free;
				_premiumPrizes = premium;
			}
			catch (Exception ex)
			{
				Logger.Exception(ex);
			}
		}
	}

	public List<DynamicPrize> GetFreePrizes()
	{
		return _freePrizes;
	}

	public List<DynamicPrize> GetPremiumPrizes()
	{
		return _premiumPrizes;
	}

	/// <summary>
	/// Picks a slot with chance weight / total weight. Example: weights 1, 3 give index 1 three times
	/// in four.
	/// </summary>
	public static int GetRandomPrizeIndex(List<DynamicPrize> prizes)
	{
		int total = 0;
		foreach (DynamicPrize prize in prizes)
		{
			total += prize.weight;
		}

		int roll = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < prizes.Count; i++)
		{
			roll -= prizes[i].weight;
			if (roll < 0)
			{
				return i;
			}
		}

		return 0;
	}
}
