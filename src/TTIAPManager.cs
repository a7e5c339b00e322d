using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Buys store items through the platform billing store, shows their store prices, and prices the
/// skipping of a wait in horseshoes.
/// </summary>
public class TTIAPManager : MonoBehaviour
{
	public static TTIAPManager Instance;

	/// <summary>
	/// Each started block of this many minutes of waiting costs one horseshoe to skip.
	/// </summary>
	private const int MINUTES_PER_PREMIUM = 10;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The reason given to onFailure follows the "purchase failed" text.
	/// </summary>
	public void AttemptPurchase(TTStoreItem item, Action<TTStoreItem> onSuccess, Action<string> onFailure)
	{
		if (item == null)
		{
			onFailure("NO ITEM FOUND.");
			return;
		}

		Billing.Store.Purchase(item.productId, () => onSuccess(item), onFailure);
	}

	/// <summary>
	/// The store sells in US dollars; an unknown product gives an empty string.
	/// </summary>
	public string GetLocalizedPriceString(string productId)
	{
		TTStoreItem item = TTStoreItemManager.Instance.GetTTStoreItemByProductId(productId);
		return item == null ? string.Empty : (item.costUsd / 100d).ToString("C", CultureInfo.GetCultureInfo("en-US"));
	}

	/// <summary>
	/// A wait that is over costs nothing. Example: 25 minutes cost 3.
	/// </summary>
	public static int GetPremiumCostFromTimeSpan(TimeSpan timeLeft)
	{
		return timeLeft.TotalMinutes > 0 ? (int)Math.Ceiling(timeLeft.TotalMinutes / MINUTES_PER_PREMIUM) : 0;
	}
}
