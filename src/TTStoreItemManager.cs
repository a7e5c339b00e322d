/*
 * Holds the store catalogue that arrives in the "iap_data" block of TTDynamicData and answers
 * lookups over it for the rest of the game. TTAwake sets the static Instance, loads whatever data
 * is already present and then subscribes, so later downloads replace the catalogue; OnDestroy
 * removes that subscription. Items are keyed by item id, and after each load that key is copied
 * into each item's storeItemId. Tag queries drop expired items and, for interstitial or hud items,
 * usually require the item to be among TTBundleManager's active bundles. Before any data loads,
 * every query returns null or an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class TTStoreItemManager : TTMonoBehaviour
{
    /// <summary>
    /// Set in TTAwake; a second instance overwrites it.
    /// </summary>
    public static TTStoreItemManager Instance;
    /// <summary>
    /// Null until a non-empty catalogue has been loaded, which is why every reader checks it first.
    /// </summary>
    private Dictionary<string, TTStoreItem> _ttStoreItems; //item id > store item data

    #region Monobehaviour Methods
    protected override void TTAwake()
    {
        Instance = this;

        //subscribe for events.
        OnDataDownloaded(TTDynamicData.GetDynamicData());
        // The handler has already run once on the current data, so queries work without waiting
        // for a new download; from here on it runs again on each download.
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    ////////////////////////////////////////////////////////
    //** TTDynamicData Callbacks
    private void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
    {
        Logger.Info("OnDataDownloaded ...", "cyan");

        // The catalogue is replaced only when "iap_data" is present and deserializes to a
        // non-empty dictionary. A missing block, an empty one or a deserialization error (caught
        // and logged below) leaves the previous catalogue in place.
        if (friendlyDictionary.ContainsKey("iap_data"))
        {
            Logger.Info("OnDataDownloaded ... found iap_data", "cyan");

            try
            {
                Dictionary<string, TTStoreItem> storeItemDict =
                    friendlyDictionary["iap_data"].ToObject<Dictionary<string, TTStoreItem>>();

                if (storeItemDict != null && storeItemDict.Count > 0)
                {
                    _ttStoreItems = storeItemDict;

                    foreach (KeyValuePair<string, TTStoreItem> ttStoreItem in _ttStoreItems)
                    {
                        // The item id is copied onto each item so that an item found by productId
                        // or by tag can still report its id, as the log in GetTargetedTTStoreItem
                        // does.
                        ttStoreItem.Value.storeItemId = ttStoreItem.Key;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
           
        }
        else
        {
            Logger.Warning("No iap_data found.");
        }
    }

    /// <summary>
    /// Returns each distinct productId once, in the dictionary's enumeration order. For example,
    /// three items sharing "p1" and one with "p2" give ["p1", "p2"]. The list is empty when nothing
    /// is loaded.
    /// </summary>
    public List<string> GetAllProductIds()
    {
        var allIds = new List<string>();
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem storeItem in _ttStoreItems.Values)
            {
                if (!allIds.Contains(storeItem.productId))
                {
                    allIds.Add(storeItem.productId);
                }
            }
        }


        return allIds;
    }

    #endregion Monobehaviour Methods

    #region Public Methods

    /// <summary>
    /// Scans linearly and returns the first item whose productId equals id. Several items can share
    /// a productId, and only the first in enumeration order is returned. A miss, including before
    /// data loads, logs an error and returns null.
    /// </summary>
    public TTStoreItem GetTTStoreItemByProductId(string id)
    {
        TTStoreItem storeItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem ttStoreItem in _ttStoreItems.Values)
            {
                if (ttStoreItem.productId == id)
                {
                    storeItem = ttStoreItem;
                    break;
                }
            }
        }

        if (storeItem == null)
        {
            Logger.Error("Error on GetTTStoreItemByProductId id = " + id);
        }

        return storeItem;
    }
    
    /// <summary>
    /// Looks the item up directly by its item id key. Null, empty or unknown ids return null
    /// without logging, unlike GetTTStoreItemByProductId.
    /// </summary>
    public TTStoreItem GetTTStoreItemByItemId(string id)
    {
        TTStoreItem storeItem = null;
        if (!string.IsNullOrEmpty(id))
        {
            if (_ttStoreItems != null && _ttStoreItems.ContainsKey(id))
            {
                storeItem = _ttStoreItems[id];
            }
        }

        return storeItem;
    }


    /// <summary>
    /// Pick the highest store item tagged by targetted bundle
    /// Note: do not return the last entry if none of the tag matches. This shouldn't hit since targeted bundle will
    /// fall back on a premium pack or another available targeted pack.
    /// </summary>
    public TTStoreItem GetTargetedTTStoreItem()
    {
        // The player's highest IAP spend acts as a ceiling: only targeted bundles costing no more
        // than this are candidates.
        int playerTotalSpend = UserDataManager.Instance.userData.highestIAPSpend;

        TTStoreItem targetedStoreItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem ttStoreItem in _ttStoreItems.Values)
            {
                if (ttStoreItem.HasTag(TTStoreItemTag.targeted_bundle))
                {
                    if (playerTotalSpend >= ttStoreItem.costUsd)
                    {
                        // Keeps the highest costUsd among the candidates, and because of <= a tie
                        // goes to the later item in enumeration order. Example: a spend of 20 with
                        // targeted bundles at 5, 20 and 50 picks the one at 20; with a spend of 3
                        // none qualify and the premium fallback below is used.
                        if (targetedStoreItem == null ||
                            (targetedStoreItem != null && targetedStoreItem.costUsd <= ttStoreItem.costUsd))
                        {
                            targetedStoreItem = ttStoreItem;
                        }
                    }
                }
            }

            if (targetedStoreItem == null)
            {
                // The fallback goes through GetFirstStoreItemByTag, so it is subject to that
                // method's expiry and active-bundle filters and can itself be null.
                targetedStoreItem = GetFirstStoreItemByTag(TTStoreItemTag.premium);
            }

            Logger.Info("Targeted item = " + (targetedStoreItem != null ? targetedStoreItem.storeItemId : "none"), "cyan");
            
        }

        return targetedStoreItem;
    }

    public List<TTStoreItem> GetTTStoreItemsByTag(TTStoreItemTag tag)
    {
        var targetedItemList = new List<TTStoreItem>();
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem ttStoreItem in _ttStoreItems.Values)
            {
                if (ttStoreItem.HasTag(tag))
                {
                    // A null actualExpirationDate means the item never expires; otherwise it must
                    // expire strictly after TTDateTime.Now.
                    if ((ttStoreItem.actualExpirationDate == null) || ttStoreItem.actualExpirationDate > TTDateTime.Now)
                    {
                        // Interstitial and hud items are listed only while TTBundleManager reports
                        // them as active bundles. Other tagged items pass once they are unexpired.
                        if (ttStoreItem.HasTag(TTStoreItemTag.interstitial) || ttStoreItem.HasTag(TTStoreItemTag.hud))
                        {
                            //only add bundle if the bundle is active (eg. timer bundle)
                            if (TTBundleManager.Instance.GetMyActiveBundles().Contains(ttStoreItem))
                            {
                                targetedItemList.Add(ttStoreItem);
                            }
                        }
                        else
                        {
                            targetedItemList.Add(ttStoreItem);
                        }
                    }
                }
            }

        }

        return targetedItemList;
    }

    /// <summary>
    /// Applies the same filters as GetTTStoreItemsByTag, but stops at the first match in
    /// enumeration order and returns null if there is none.
    /// </summary>
    public TTStoreItem GetFirstStoreItemByTag(TTStoreItemTag tag)
    {
        TTStoreItem storeItem = null;
        if (_ttStoreItems != null && _ttStoreItems.Values != null && _ttStoreItems.Values.Count > 0)
        {
            foreach (TTStoreItem ttStoreItem in _ttStoreItems.Values)
            {
                if (ttStoreItem.HasTag(tag))
                {
                    if (ttStoreItem.actualExpirationDate == null || ttStoreItem.actualExpirationDate > TTDateTime.Now)
                    {
                        if (ttStoreItem.HasTag(TTStoreItemTag.interstitial) || ttStoreItem.HasTag(TTStoreItemTag.hud))
                        {
                            // Unlike GetTTStoreItemsByTag, an interstitial or hud item with a
                            // non-empty externalUrl is accepted without being an active bundle.
                            if (!string.IsNullOrEmpty(ttStoreItem.externalUrl))
                            {
                                storeItem = ttStoreItem;
                                break;
                            }
                            else
                            {
                                //only add bundle if the bundle is active (eg. timer bundle)
                                if (TTBundleManager.Instance.GetMyActiveBundles().Contains(ttStoreItem))
                                {
                                    storeItem = ttStoreItem;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            storeItem = ttStoreItem;
                            break;
                        }
                    }
                }

            }
        }

        return storeItem;
    }


    #endregion Public Methods

    private void OnDestroy()
    {
        // Removes the handler so the static event stops calling into this destroyed component.
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }
}
