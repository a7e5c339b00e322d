/*
 * Schedules device local notifications through TTNativeUtils. It stores their ids in PlayerPrefs,
 * so a later notification of the same type can cancel the earlier one. The notifications setting
 * drives the retention reminders: turning it off cancels local notifications, and turning it on
 * schedules come-back reminders at 1, 2, 3, 7, 14, 21 and 30 days. The setting listener is added
 * in TTStart and removed in OnDestroy.
 */
using UnityEngine;
using System;

public class NotificationManager : TTMonoBehaviour 
{
    public static NotificationManager Instance;

    public enum NotifType
    {
        COME_BACK_D1,
        COME_BACK_D2,
        COME_BACK_D3,
        COME_BACK_D7,
        COME_BACK_D14,
        COME_BACK_D21,
        COME_BACK_D30,
        UPGRADE_COMPLETE,
        ENERGY_RECHARGE,
        FOAL_TRAINING,
        DAILY_BONUS,
        LEADERBOARD_NEW,
        LEADERBOARD_EXPIRES_SOON,
        LEADERBOARD_EXPIRES_DAY
    }


    /// <summary>
    /// Records one scheduled notification: its type, the id returned by the native scheduler, the
    /// text, the delay in seconds and the sound flag.
    /// </summary>
    public class Notification
    {
        public NotifType type;
        public int id;
        public string message;
        public int scheduleTime;

        public bool playSound;
    }

    protected override void TTAwake()
    {
        Instance = this;
    }

    protected override void TTStart()
    {
        OnOffSwitch.OnSettingChanged += HandleOnSettingChanged;
    }

    void HandleOnSettingChanged (string settingName, bool settingValue)
    {
        if(settingName == "setting.notifications")
        {
            if(!settingValue)
                TTNativeUtils.Instance.CancelAllLocalNotifications();
            else
                CreateRetentionNotifications();
        }
    }

    void OnDestroy()
    {
        OnOffSwitch.OnSettingChanged -= HandleOnSettingChanged;
    }

    /// <summary>
    /// The new notification is scheduled before the stored id is read, so that id still names the
    /// previous notification of this type when it is cancelled. The new id replaces it only when
    /// saveToPrefs is set.
    /// </summary>
    public Notification ScheduleLocalNotif(int timeInSecs, string message, NotifType type, bool playSound = true, bool killExisting = false, bool saveToPrefs = false)
    {
        Notification notif = new Notification();
        notif.type = type;
        notif.scheduleTime = timeInSecs;
        notif.playSound = playSound;
        notif.message = message;
        // This id is the value KillNotificationById needs later to cancel this notification.
        notif.id = TTNativeUtils.Instance.ScheduleLocalNotification("Photo Finish", message, timeInSecs);

        // Example key: COME_BACK_D1 becomes "jalvenex.come_back_d1".
        var prefsKey = "jalvenex." + type.ToString().ToLower();
        // Each type keeps one stored id, so calls with both flags set replace the earlier reminder
        // instead of adding another.
        if(killExisting && PlayerPrefs.HasKey(prefsKey))
        {
            int oldNotifId = PlayerPrefs.GetInt(prefsKey);
            KillNotificationById(oldNotifId);
        }

        if(saveToPrefs)
            PlayerPrefs.SetInt(prefsKey, notif.id);

        return notif;
    }

    /// <summary>
    /// Every call schedules all seven reminders again, counted from now. Because each one uses
    /// killExisting and saveToPrefs, the previous set is replaced. Example: calling this today and
    /// again tomorrow leaves one day-one reminder, due the day after tomorrow.
    /// </summary>
    public void CreateRetentionNotifications()
    {
        Logger.Info("CreateRetentionNotifications","cyan");

        //flag them as created
        PlayerPrefs.SetInt("jalvenex.rollingretentionnotifs", 1);

        //1 day notif
        ScheduleLocalNotif(TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayOne")
                         , NotifType.COME_BACK_D1
                         , true, true, true);

        //2 day notif
        ScheduleLocalNotif(2 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayTwo")
                         , NotifType.COME_BACK_D2
                         , true, true, true);
        //3 day notif
        ScheduleLocalNotif(3 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayThree")
                         , NotifType.COME_BACK_D3
                         , true, true, true);
        //7 day notif
        ScheduleLocalNotif(7 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DaySeven")
                         , NotifType.COME_BACK_D7
                         , true, true, true);

        //14 day notif
        ScheduleLocalNotif(14 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayFourteen")
                         , NotifType.COME_BACK_D14
                         , true, true, true);

        //21 day notif
        ScheduleLocalNotif(21 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayTwentyOne")
                         , NotifType.COME_BACK_D21
                         , true, true, true);

        //30 day notif
        ScheduleLocalNotif(30 * TTConstants.SECONDS_PER_DAY
                         , iLoc.T((LocalizationKey)"LocalRetentionNotif_DayThirty")
                         , NotifType.COME_BACK_D30
                         , true, true, true);
    }

    public void CreateSeasonNotifications()
    {
        Logger.Warning("TODO - CREATE LOCAL NOTIFS???");
    }

    /// <summary>
    /// The id must be one returned by ScheduleLocalNotification, such as the value stored in
    /// PlayerPrefs for a type.
    /// </summary>
    public void KillNotificationById(int id)
    {
        TTNativeUtils.Instance.KillNotificationById(id);
    }
}
