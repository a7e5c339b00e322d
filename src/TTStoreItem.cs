using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One store offer as iap_data holds it, keyed there by its item id. Costs are in US cents. The
/// expiration date and the textures are not in the data; they are set while the game runs.
/// </summary>
public class TTStoreItem
{
	public string productId;
	public string storeItemId;
	public string title;
	public string description;
	public string sprite;
	public string externalUrl;
	/// <summary>The path of the interstitial image on the game server, such as "/images/champion.png".</summary>
	public string interstitialImage;
	public string category;
	public int cash;
	public int premium;
	public int energy;
	public int costUsd;
	public bool mostPopular;
	public bool greatDeal;
	public bool bestValue;
	public bool showDynamicDiscount;
	public bool showDynamicRewards;
	public bool singlePurchaseOnly;
	public List<TTStoreItemTag> tags;

	public TTDateTime actualExpirationDate;
	public Texture2D HudTexture;
	public Texture2D InterstitialTexture;
	public Texture2D StoreItemTexture;

	public string LocalizedTitle
	{
		get { return iLoc.T(title); }
	}

	public bool HasTag(TTStoreItemTag tag)
	{
		return tags != null && tags.Contains(tag);
	}
}
