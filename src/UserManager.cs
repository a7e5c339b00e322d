/*
 * Provides the per-user data holder and its daily, mission and save behaviour, plus the shape into
 * which downloaded upgrade cost overrides are read. UserDataManager sets itself as Instance when
 * it wakes and creates a fresh User, then hooks storage synchronisation to hand out a once-a-day
 * bonus. Each frame adds elapsed time to the user, saves and loads pass straight to the User, and
 * finishing a mission pays either wager winnings or the mission reward before telling the region
 * data.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class DynamicUpgradeCostOverride
{
    /// <summary>
    /// Left null when the JSON omits a currency, which makes the cost override skip it.
    /// </summary>
    public int? cash;
    public int? premium;

    public DynamicUpgradeCostOverride()
    {}
}

public class UserDataManager : TTMonoBehaviour, RecordWriter {
    public static UserDataManager Instance;
    public TextAsset UPGRADE_DATA;
    public User userData;

    public Mission _activeMission;

    protected override void TTAwake()
    {
        // Whichever instance wakes last becomes Instance, and Update relies on it being set.
        Instance = this;
        userData = new User();
    }

    protected override void TTStart() {
        PhotoFinish.Storage.PersistentData.OnSynchronize += OnSynchronize;
    }

    void OnDestroy()
    {
        PhotoFinish.Storage.PersistentData.OnSynchronize -= OnSynchronize;
    }

    void OnSynchronize() {
        TimeSpan daysSinceLastBonus = TTDateTime.Now - userData.lastBonusDate;
        
        // Needs the first-time flow finished and more than 23 hours since the last bonus; e.g. 22
        // hours ago gives nothing.
        if ((FTUEManager.Instance != null) && FTUEManager.Instance.IsFtueDone() && daysSinceLastBonus > TimeSpan.FromHours(23)) {
            userData.lastBonusDate = TTDateTime.Now;
            var notif = NotificationManager.Instance.ScheduleLocalNotif((int) TimeSpan.FromDays(1).TotalSeconds,
                (string)iLoc.T("notifDailyBonus"), NotificationManager.NotifType.DAILY_BONUS);
            // A newer notification id replaces the stored one, and the old notification is
            // cancelled first.
            if (notif.id > Instance.userData.dailyBonusNotifIndex) {
                NotificationManager.Instance.KillNotificationById(Instance.userData.dailyBonusNotifIndex);
                Instance.userData.dailyBonusNotifIndex = notif.id;
            }
            Instance.userData.freeSpins = 1;
            Instance.userData.consecutiveDaysPlayed++;
            Instance.userData.adsWatchedToday = 0;
            
            PlayerPrefs.SetInt(PlayerPrefKeys.NumWagerBuybacksToday, 0);
            PhotoFinish.Storage.PersistentData.SetDirty();
        }
    }

    void Update()
    {
        // Adds the frame's seconds to the stored play time.
        Instance.userData.elapsedGameTime += Time.deltaTime;
    }

    public void WriteRecord(MainRecord record) {
        userData.WriteRecord(record);
    }

    #pragma warning disable 612
    public void ReadRecord(MainRecord record) {
        userData.ReadRecord(record);

        // make sure HUD has access to tutorial opened, ads watched
        if (HUDScript.Instance != null) {
            HUDScript.Instance.DoHUDUpdate();
        }
    }
    #pragma warning restore 612

    public void CompleteActiveMission() {
        Instance.userData.totalMissions++;

        // A positive wager pays its winnings instead of the standard reward; a reward currency
        // other than seasonal or cash pays nothing.
        if (_activeMission.wager != null && _activeMission.wager.BetAmount > 0) {
            ResourceManager.Instance.AddCash(_activeMission.GetWagerWinnings(), ResourceManager.Category.RaceWin, $"Stakes_R{_activeMission.region}L{_activeMission.idx}");
        } 
        else { // paying just the standard reward??? 
            string analyticExtraData = $"R{_activeMission.region}L{_activeMission.idx}";
            if (_activeMission.currency == CollectibleType.Seasonal) {
                ResourceManager.Instance.AddSeasonal(_activeMission.reward, ResourceManager.Category.RaceWin, analyticExtraData);
            }
            else if (_activeMission.currency == CollectibleType.Cash) {
                ResourceManager.Instance.AddCash(_activeMission.reward, ResourceManager.Category.RaceWin, analyticExtraData);
            }
        }

        // update current mission, notify of analytics event
        RegionDataManager.Instance.CompleteMission(_activeMission);
    }

    public string GetAnalyticsCodeForActiveMission() {
        // Example: region 3, type "Main Race", index 2 gives "tier_3_mainrace_2".
        return ("tier_"+ _activeMission.region + "_" + _activeMission.type.ToLower().Replace(" ",string.Empty) + "_" + _activeMission.idx);
    }

    public void SetIAPSpendMaxIfHighest(int amount)
    {
        // Keeps the largest amount seen; smaller or equal amounts change nothing.
        if (Instance.userData.highestIAPSpend < amount)
        {
            Instance.userData.highestIAPSpend = amount;
        }
    }
}
