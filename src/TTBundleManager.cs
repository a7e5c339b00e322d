using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Knows which hud and interstitial bundles of iap_data the player can still buy. A single-purchase
/// item bought earlier carries its purchase time in PlayerPrefs under its item id, which ends it.
/// Each active bundle's interstitial image is fetched once from the game server.
/// </summary>
public class TTBundleManager : MonoBehaviour
{
	public static TTBundleManager Instance;

	private HashSet<TTStoreItem> _fetching = new HashSet<TTStoreItem>();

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
				if (item.InterstitialTexture == null && !string.IsNullOrEmpty(item.interstitialImage) && _fetching.Add(item))
				{
					StartCoroutine(FetchInterstitialImage(item));
				}
			}
		}

		return bundles;
	}

	/// <summary>
	/// A failed fetch leaves the texture empty, and the next look at the active bundles tries again.
	/// </summary>
	private IEnumerator FetchInterstitialImage(TTStoreItem item)
	{
		WWW www = new WWW(TTWebServices.GameServer.Url + item.interstitialImage);
		yield return www;
		_fetching.Remove(item);
		if (string.IsNullOrEmpty(www.error))
		{
			item.InterstitialTexture = www.texture;
		}
	}
}
