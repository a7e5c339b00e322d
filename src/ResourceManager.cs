/*
 * Manages the player's currencies and consumables: cash, premium, seasonal tokens, energy and race
 * crowns. Every change goes through these methods, which update the stored user data, refresh the
 * HUD and report a "source" or "sink" analytics event. In-app purchases are two-step:
 * ConfirmPurchase stores the item in a field and, unless confirmations are turned off, shows a
 * popup whose button calls TryPurchase by name; the store's success or failure callback then
 * grants rewards and raises OnPurchaseFinished. DoBalanceCheckWithCallbacks follows the same
 * pattern, keeping its success callback in a field until the popup's OnCheckSuccess runs.
 */
using System;
using PhotoFinish.Storage;
using UnityEngine;

public class ResourceManager : TTMonoBehaviour
{
    /// <summary>
    /// Set in TTAwake, so it is null until this component has awakened, and the most recently
    /// awakened instance replaces any earlier one.
    /// </summary>
    public static ResourceManager Instance;

    public static class Currency
    {
        /// <summary>
        /// These values are compared against the currencyType argument and are also joined to
        /// "currency" to build a localization key in DoBalanceCheckWithCallbacks.
        /// </summary>
        public const string Cash = "cash";
        public const string Premium = "premium";
    }

    /// <summary>
    /// Category strings are passed as itemType to analytics. IAP also raises lifetime purchase
    /// totals, and RaceWin or RaceBonus also add to the active horse's winnings.
    /// </summary>
    public static class Category
    {
        public static string IAP = "IAP";
        public static string ADS = "ADS";
        public static string Breeding = "Breeding";
        public static string SpeedUp = "Speedup";
        public static string Upgrade = "Upgrade";
        public static string RaceBonus = "RaceBonus";
        public static string RaceWin = "RaceWin";
        public static string Gift = "Gift";
        public static string EnergyTimer = "EnergyTimer";
        public static string RaceCost = "RaceCost";
        public static string FBConnect = "FBConnect";
        public static string DailyBonus = "DailyBonus";
        public static string RaceCrowns = "RaceCrowns";
        public static string MysteryBox = "MysteryBox";
        public static string FoalTraining = "FoalTraining";
        public static string OnlineStakes = "OnlineStakes";
        public static string OfferWall = "OfferWall";
        public static string Leaderboard = "Leaderboard";
        public static string FacebookConnect = "FacebookConnect";
    }

    public delegate void PurchaseFinishedHandler(TTStoreItem item, bool wasSuccess);
    /// <summary>
    /// Raised after each purchase attempt. On success it carries the purchased item and true; on
    /// failure it carries null and false.
    /// </summary>
    public static event PurchaseFinishedHandler OnPurchaseFinished;

    public static void RaisePurchaseFinished(TTStoreItem item, bool wasSuccess)
    {
        if (OnPurchaseFinished != null)
        {
            OnPurchaseFinished(item, wasSuccess);
        }
    }

    protected override void TTAwake()
    {
        Instance = this;
    }

    private TTStoreItem _itemToPurchase;
    private System.Action _onCheckSuccess;

    /// <summary>
    /// Any currency other than cash or premium is only logged, and no balance changes.
    /// </summary>
    public void DeductCurrency(string type, int amount, string itemType = "", string itemId = "")
    {
        if (type == Currency.Cash)
        {
            DeductCash(amount, itemType, itemId);
        }
        else if (type == Currency.Premium)
        {
            DeductPremium(amount, itemType, itemId);
        }
        else
        {
            Logger.Error("Unknown currency " + type);
        }
    }

    public void DeductPremium(int amount, string itemType = "", string itemId = "")
    {
        // The old balance is kept so the low-balance log fires only when the balance crosses below
        // 10. For example, 12 minus 5 leaves 7 and logs, but a later drop from 7 to 3 does not.
        int oldBalance = UserDataManager.Instance.userData.premium;
        // The absolute value is subtracted, so a negative amount still lowers the balance. There
        // is no floor at zero.
        UserDataManager.Instance.userData.premium -= Mathf.Abs(amount);
        UpdateHud();

        if (oldBalance >= 10 && UserDataManager.Instance.userData.premium < 10 && FacebookManager.Instance != null)
        {
            FacebookManager.Instance.LogLowPremiumBalance(UserDataManager.Instance.userData.premium);
        }

        // Purchases with the literal itemType "online_stakes" skip item-purchase tracking, but the
        // resource sink event below is still sent.
        if (itemType != "online_stakes")
        {
            TTAnalyticsManager.Instance.TrackItemPurchase(itemId, itemType, amount, 0, 0);
        }
        TTAnalyticsManager.Instance.TrackResourceEvent("sink", Currency.Premium, amount, itemType, itemId);
    }

    public void AddPremium(int amount, string itemType = "", string itemId = "")
    {
        // Analytics and the IAP total below get the raw amount, while the balance gets its
        // absolute value.
        UserDataManager.Instance.userData.premium += Mathf.Abs(amount);
        UpdateHud();
        TTAnalyticsManager.Instance.TrackResourceEvent("source", Currency.Premium, amount, itemType, itemId);

        if (itemType == Category.IAP)
        {
            // track in user data
            UserDataManager.Instance.userData.totalPremiumPurchased += amount;
        }
    }

    public void DeductCash(int amount, string itemType = "", string itemId = "")
    {
        // The int is cast to uint, so callers are expected to pass a non-negative amount.
        DeductCash((uint)amount, itemType, itemId);
    }

    public void DeductCash(uint amount, string itemType = "", string itemId = "")
    {
        UserDataManager.Instance.userData.cash -= amount;
        UpdateHud();

        if (itemType != "online_stakes")
        {
            TTAnalyticsManager.Instance.TrackItemPurchase(itemId, itemType, 0, (int)amount, 0);
        }
        TTAnalyticsManager.Instance.TrackResourceEvent("sink", Currency.Cash, (int)amount, itemType, itemId);
    }

    public void AddCash(int amount, string itemType = "", string itemId = "")
    {
        AddCash((uint)amount, itemType, itemId);
    }

    public void AddCash(uint amount, string itemType = "", string itemId = "")
    {
        // Checking the headroom (max minus current) instead of adding first keeps the test from
        // overflowing. With 100 left before the maximum and an amount of 150, the balance is set
        // to the maximum and a popup is shown.
        if ((TTUtils.MaxUINT() - UserDataManager.Instance.userData.cash) < amount)
        {
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("Wow. Max bucks exceeded. Clamped to " + TTUtils.MaxUINT().ToString("#,0")), new PopupButton("OKAY"));
            UserDataManager.Instance.userData.cash = TTUtils.MaxUINT();
        }
        else
        {
            UserDataManager.Instance.userData.cash += amount;
        }

        UpdateHud();
        // The full requested amount is reported, even when the balance was clamped.
        TTAnalyticsManager.Instance.TrackResourceEvent("source", Currency.Cash, (int)amount, itemType, itemId);

        if (itemType == Category.IAP)
        {
            // track in user data
            UserDataManager.Instance.userData.totalCashPurchased += (int)amount;
        }
        else if (itemType == Category.RaceWin || itemType == Category.RaceBonus)
        {
            // track winnings for current horse
            UserHorseManager.GetActiveHorse().AddToWinningsStat((int)amount);
        }
    }

    public void AddSeasonal(uint amount, string itemType = "", string itemId = "")
    {
        // The uint amount is cast to int, and the int overload does all the work.
        AddSeasonal((int)amount, itemType, itemId);
    }

    public void AddSeasonal(int amount, string itemType = "", string itemId = "")
    {
        // max value check
        if ((TTUtils.MaxINT() - UserDataManager.Instance.userData.seasonal) < amount)
        {
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("Wow. Max tokens exceeded. Clamped to " + TTUtils.MaxINT().ToString("#,0")), new PopupButton("OKAY"));
            UserDataManager.Instance.userData.seasonal = TTUtils.MaxINT();
        }
        else
        {
            UserDataManager.Instance.userData.seasonal += amount;
        }

        UpdateHud();
        TTAnalyticsManager.Instance.TrackResourceEvent("source", "seasonal", amount, itemType, itemId);
    }

    public void DeductSeasonal(int amount, string itemType = "", string itemId = "")
    {
        UserDataManager.Instance.userData.seasonal -= amount;
        UpdateHud();

        if (itemType != "online_stakes")
        {
            TTAnalyticsManager.Instance.TrackItemPurchase(itemId, itemType, 0, 0, amount);
        }

        TTAnalyticsManager.Instance.TrackResourceEvent("sink", "seasonal", amount, itemType, itemId);
    }

    public void DeductEnergy(int amount, string itemType = "", string itemId = "")
    {
        // The spend sound plays before the balance changes, even if energy is already 0.
        AudioManager.instance.PlayEnergySpend();
        int energy = UserDataManager.Instance.userData.energy;
        energy -= Mathf.Abs(amount);
        // Energy is kept between 0 and 10. Deducting 3 from 2 stores 0, but analytics still
        // records 3.
        UserDataManager.Instance.userData.energy = Mathf.Clamp(energy, 0, 10);
        UpdateHud();

        TTAnalyticsManager.Instance.TrackResourceEvent("sink", "energy", amount, itemType, itemId);
    }

    public void AddEnergy(int amount, string itemType = "", string itemId = "")
    {
        int energy = UserDataManager.Instance.userData.energy;
        energy += Mathf.Abs(amount);
        // Adding 5 to 8 stores 10 because of the clamp, while analytics records 5.
        UserDataManager.Instance.userData.energy = Mathf.Clamp(energy, 0, 10);

        UpdateHud();
        TTAnalyticsManager.Instance.TrackResourceEvent("source", "energy", amount, itemType, itemId);
    }

    public void RefillEnergy(string itemType = "", string itemId = "")
    {
        UserDataManager.Instance.userData.energy = 10;
        // The refill time is recorded, and analytics always reports 10 however much energy was
        // missing.
        UserDataManager.Instance.userData.lastEnergyFill = TTDateTime.Now;
        UpdateHud();
        TTAnalyticsManager.Instance.TrackResourceEvent("source", "energy", 10, itemType, itemId);
    }

    public void DeductCrowns(int amount, string itemType = "", string itemId = "")
    {
        UserDataManager.Instance.userData.raceCrowns -= Mathf.Abs(amount);
        // Crowns are clamped between 0 and MysteryBoxManager.MAX_CROWNS. The crown methods do not
        // refresh the HUD.
        UserDataManager.Instance.userData.raceCrowns = Mathf.Clamp(UserDataManager.Instance.userData.raceCrowns, 0, MysteryBoxManager.MAX_CROWNS);
        TTAnalyticsManager.Instance.TrackResourceEvent("sink", "crowns", amount, itemType, itemId);
    }

    public void AddCrowns(int amount, string itemType = "", string itemId = "")
    {
        UserDataManager.Instance.userData.raceCrowns += Mathf.Abs(amount);
        UserDataManager.Instance.userData.raceCrowns = Mathf.Clamp(UserDataManager.Instance.userData.raceCrowns, 0, MysteryBoxManager.MAX_CROWNS);
        TTAnalyticsManager.Instance.TrackResourceEvent("source", "crowns", amount, itemType, itemId);
    }

    public void ConsumeMysteryBox(MysteryBox mysteryBox)
    {
        // Each reward is checked against cash, premium and horse skin separately. Reward types
        // other than these three are ignored here.
        foreach (CollectibleReward collectibleReward in mysteryBox.CollectibleRewards)
        {
            if (collectibleReward.Item.ItemType == CollectibleType.Cash)
            {
                AddCash(collectibleReward.Amount, Category.MysteryBox, mysteryBox.Id);
            }

            if (collectibleReward.Item.ItemType == CollectibleType.Premium)
            {
                AddPremium(collectibleReward.Amount, Category.MysteryBox, mysteryBox.Id);
            }

            if (collectibleReward.Item.ItemType == CollectibleType.HorseSkin)
            {
                UserDataManager.Instance.userData.AddUnlockedHorseTexture(collectibleReward.Item.HorseSkin.id);
            }
        }

        // Crown boxes record when they were claimed, which other code can use to time the next
        // claim.
        if (mysteryBox.IsCrownBox)
        {
            UserDataManager.Instance.userData.lastCrownBoxClaimDate = TTDateTime.Now;
        }

        TTAnalyticsManager.Instance.TrackMysteryBoxOpen(mysteryBox);
    }

    /*
     * IAP purchasing
     */
    public void ConfirmPurchase(TTStoreItem item, System.Action onDecline = null)
    {
        if (AudioManager.instance != null)
            AudioManager.instance.PlayButtonSound();

        // The item is kept in a field because the popup's YES button calls TryPurchase by name
        // with no arguments.
        _itemToPurchase = item;

        // When a purchase behaviour exists and confirmations are off, the purchase starts at once
        // without a null check on the item. Otherwise a null item only gets a failure popup.
        if (TTRuntime.Instance.PurchaseBehaviour != null && !TTRuntime.Instance.PurchaseBehaviour.confirm_purchases)
        {
            TryPurchase();
        }
        else if (item != null)
        {
            PopupButton yesBtn = new PopupButton("YES", gameObject, "TryPurchase");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblPurchaseConfirmation", new iLocHash("item", item.LocalizedTitle)), yesBtn, onDecline);
        }
        else
        {
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupPurchaseFailed") + " " + "NO ITEM FOUND.", new PopupButton("OKAY", gameObject), onDecline);
        }
    }

    private void TryPurchase()
    {
        // This uses whatever item the most recent ConfirmPurchase stored.
        TTIAPManager.Instance.AttemptPurchase(_itemToPurchase, OnPurchaseSuccess, OnPurchaseFailure);
    }

    private void OnPurchaseSuccess(TTStoreItem storeItem)
    {
        // A null item returns early, so OnPurchaseFinished is not raised in this case.
        if (storeItem == null)
        {
            Logger.Error("OnPurchaseSuccess called with a null store item!");
            return;
        }

        UserDataManager.Instance.SetIAPSpendMaxIfHighest(storeItem.costUsd);

        PopupButton okBtn = new PopupButton("OK", gameObject);

        //handle one time purchase timestamp
        if (storeItem.singlePurchaseOnly)
        {
            // The purchase time of a one-time item is saved in PlayerPrefs, keyed by its
            // storeItemId.
            storeItem.actualExpirationDate = TTDateTime.Now;
            PlayerPrefs.SetString(storeItem.storeItemId, RecordUtils.Serialize(storeItem.actualExpirationDate));
        }

        LocalizedString purchaseMsg = iLoc.T("lblPurchaseSuccessful") + " ";

        // The branches are checked in order, so only the first matching combination is granted. A
        // premium-plus-cash pack reports its storeItemId to analytics, while the other branches
        // report productId.
        if (storeItem.premium > 0 && storeItem.cash > 0)
        {
            AddPremium(storeItem.premium, Category.IAP, storeItem.storeItemId);
            AddCash(storeItem.cash, Category.IAP, storeItem.storeItemId);
            ScreenManager.Instance.CreateRewardPopup(storeItem.cash, storeItem.premium, "lblPurchaseSuccessful");
        }
        else if (storeItem.premium > 0 && storeItem.energy > 0)
        {
            AddPremium(storeItem.premium, Category.IAP, storeItem.productId);
            AddEnergy(storeItem.energy, Category.IAP, storeItem.productId);
            purchaseMsg += iLoc.T("popupEnergyShoesAdded", new iLocHash(
                    "amountenergy", storeItem.energy.ToString("#,##0"),
                    "amountpremium", storeItem.premium.ToString("#,##0")
            ));
            ScreenManager.Instance.CreateMiniPopup(purchaseMsg, okBtn);
        }
        else if (storeItem.premium > 0)
        {
            AddPremium(storeItem.premium, Category.IAP, storeItem.productId);
            ScreenManager.Instance.CreateRewardPopup(storeItem.cash, storeItem.premium, "lblPurchaseSuccessful");
        }
        else if (storeItem.cash > 0)
        {
            AddCash(storeItem.cash, Category.IAP, storeItem.productId);
            ScreenManager.Instance.CreateRewardPopup(storeItem.cash, storeItem.premium, "lblPurchaseSuccessful");
        }
        else if (storeItem.energy > 0)
        {
            AddEnergy(storeItem.energy, Category.IAP, storeItem.productId);
            purchaseMsg += iLoc.T("popupEnergyAdded", new iLocHash(
                    "amount", storeItem.energy.ToString("#,##0")
            ));
            ScreenManager.Instance.CreateMiniPopup(purchaseMsg, okBtn);
        }
        else if (storeItem.HasTag(TTStoreItemTag.horse_texture))
        {
            UserDataManager.Instance.userData.AddPurchasedHorseTexture(storeItem.productId);
        }

        RaisePurchaseFinished(storeItem, true);

        UpdateHud();

        // Marks saved data as changed after every successful purchase.
        PersistentData.SetDirty(true);
    }

    private void OnPurchaseFailure(string reason)
    {
        PopupButton okBtn = new PopupButton("OK", gameObject);
        // The failure reason is appended right after the localized text with no separator.
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupPurchaseFailed") + reason, okBtn);

        Logger.Error("OnPurchaseFailure: " + reason);
        RaisePurchaseFinished(null, false);
    }


    private void UpdateHud()
    {
        // This uses Unity's object truth test, so a destroyed HUD is skipped as well as a missing
        // one.
        if (HUDScript.Instance)
            HUDScript.Instance.DoHUDUpdate();
    }

    public void DoBalanceCheckWithCallbacks(string currencyType, int amountToCheck, LocalizedString itemName, System.Action onCheckSuccess,
        bool showConfirmation = true, System.Action onFailure = null, bool useDefaultPopups = true)
    {
        // The callback is kept in a field for the OnCheckSuccess button. A second check made
        // before the popup is answered overwrites it.
        _onCheckSuccess = onCheckSuccess;

        bool hasEnough = false;

        // The amount is cast to uint for the cash comparison. Any currency other than cash or
        // premium leaves hasEnough false and goes down the insufficient path.
        if (currencyType == Currency.Cash && UserDataManager.Instance.userData.cash >= (uint)amountToCheck)
        {
            hasEnough = true;
        }
        else if (currencyType == Currency.Premium && UserDataManager.Instance.userData.premium >= amountToCheck)
        {
            hasEnough = true;
        }

        // This only checks the balance. The deduction is left to the success callback.
        if (hasEnough)
        {
            if (showConfirmation)
            {
                string currencyName = (string)iLoc.T("currency" + currencyType);
                PopupButton yesBtn = new PopupButton("OKAY", gameObject, "OnCheckSuccess");
                ScreenManager.Instance.CreateMiniPopup(iLoc.T("genericPurchaseConfirmation",
                    new iLocHash("cost", amountToCheck.ToString(),
                                 "item", itemName.ToString(),
                                 "currency", currencyName)), yesBtn);
            }
            else
            {
                // Without a confirmation the callback runs at once and is not null-checked.
                onCheckSuccess();
            }
        }
        else
        {
            // onFailure is called on both paths. With default popups, CreateInsufficientPopup
            // calls it right after showing the popup.
            if(useDefaultPopups)
                CreateInsufficientPopup(currencyType, onFailure);
            else
            {
                if (onFailure != null)
                    onFailure();
            }
        }
    }

    /// <summary>
    /// Public because the confirmation popup button calls it by name.
    /// </summary>
    public void OnCheckSuccess()
    {
        if (_onCheckSuccess != null)
            _onCheckSuccess();
    }

    public void CreateInsufficientHorseshoesPopup(LocalizationKey titleKey, LocalizationKey bodyKey)
    {
        // Button targets are method names given as strings, so renaming the shop or WatchToEarn
        // methods would break these buttons.
        PopupButton okBtn = new PopupButton("GO TO SHOP", gameObject, "ResourceManagerGoToPremiumShop");

        PopupButton videoBtn = new PopupButton("lblWatchToEarn", gameObject, "WatchToEarn");
        ScreenManager.Instance.CreatePopup(iLoc.T(titleKey), iLoc.T(bodyKey), true, okBtn, videoBtn, helpBtnFunc:null, cancelOnBackKey:false);
    }

    public void WatchToEarn()
    {
        // Requests a rewarded video for 1 premium with the placement "insufficient_popup".
        AdManager.Instance.ShowVideoAd(OnWatchToEarnComplete, 1, "insufficient_popup");
    }

    public void OnWatchToEarnComplete(bool success)
    {
        if (success)
        {
            // On success the popup shows 0 cash and 1 premium, matching the single premium added
            // below with the ADS category.
            ScreenManager.Instance.CreateRewardPopup(0, 1, "SUCCESS");
            ResourceManager.Instance.AddPremium(1, ResourceManager.Category.ADS, "insufficient_popup");
        }
    }

    public void CreateInsufficientCashPopup(LocalizationKey titleKey, LocalizationKey bodyKey)
    {
        PopupButton okBtn = new PopupButton("GO TO SHOP", gameObject, "ResourceManagerGoToCashShop");
        ScreenManager.Instance.CreatePopup(iLoc.T(titleKey), iLoc.T(bodyKey), true, okBtn, videoBtn: null, helpBtnFunc: null, cancelOnBackKey: false);
    }

    public void CreateInsufficientPopup(string type, System.Action onFailure = null)
    {
        // default to premium insufficient pop up
        string produceToGoToFunction = "ResourceManagerGoToPremiumShop";
        string popupTitleLocalizeKey = "upgradeNeedHorseshoes";
        string popupMessageLocalizeKey = "upgradeNeedHorseshoesForDailyBonus";

        if (type == Currency.Cash)
        {
            produceToGoToFunction = "ResourceManagerGoToCashShop";
            popupTitleLocalizeKey = "upgradeNotEnoughCash";
            popupMessageLocalizeKey = "notEnoughBucks";
        }

        PopupButton okBtn = new PopupButton("GO TO SHOP", gameObject, produceToGoToFunction);
        ScreenManager.Instance.CreatePopup(iLoc.T(popupTitleLocalizeKey), iLoc.T(popupMessageLocalizeKey), true, okBtn, videoBtn: null, helpBtnFunc: null, cancelOnBackKey: false);

        // onFailure runs as soon as the popup is created, not when the player dismisses it.
        if (onFailure != null)
            onFailure();
    }

    /// <summary>
    /// Called by name from the cash "GO TO SHOP" buttons.
    /// </summary>
    public void ResourceManagerGoToCashShop()
    {
        ScreenManager.Instance.ShowBuyCashScreen();
        AudioManager.instance.PlayButtonSound();
    }

    /// <summary>
    /// Called by name from the premium "GO TO SHOP" buttons.
    /// </summary>
    public void ResourceManagerGoToPremiumShop()
    {
        ScreenManager.Instance.ShowBuyPremiumScreen();
        AudioManager.instance.PlayButtonSound();
    }
}
