using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Knows which hud and interstitial bundles of iap_data the player can still buy. A single-purchase
/// item bought earlier carries its purchase time in PlayerPrefs under its item id, which ends it.
/// </summary>
public class TTBundleManager : MonoBehaviour
{
	public static TTBundleManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public List<TTStoreItem> GetMyActiveBundles()
	{
		List<TTStoreItem> bundles = new List<TTStoreItem>();
		Dictionary<string, JObject> data = TTDynamicData.GetDynamicData();
		if (!data.ContainsKey("iap_data"))
		{
			return bundles;
		}

		foreach (JProperty entry in data["iap_data"].Properties())
		{
			TTStoreItem item = TTStoreItemManager.Instance.GetTTStoreItemByItemId(entry.Name);
			if (item == null)
			{
				continue;
			}

			TTDateTime purchaseDate;
			if (item.actualExpirationDate == null && item.singlePurchaseOnly && TTDateTime.TryParse(PlayerPrefs.GetString(item.storeItemId, null), out purchaseDate))
			{
				item.actualExpirationDate = purchaseDate;
			}

			if ((item.HasTag(TTStoreItemTag.hud) || item.HasTag(TTStoreItemTag.interstitial))
				&& (item.actualExpirationDate == null || item.actualExpirationDate > TTDateTime.Now))
			{
				bundles.Add(item);
			}
		}

		return bundles;
	}
}
