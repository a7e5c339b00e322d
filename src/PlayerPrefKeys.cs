/// <summary>
/// Central list of string keys for stored settings, flags and counters. The fields are static
/// readonly rather than const, so they cannot be used as switch case labels or attribute arguments.
/// UpgradeProgress is a prefix, not a full key: with userHorseId 42 and upgradeName "speed" the
/// composed key is "upgrade.progress.42.speed", so no other key should start with that prefix.
/// </summary>
public static class PlayerPrefKeys
{
    /// <summary>
    /// Lookups match the string values, not the field names. Renaming a field is harmless, but
    /// editing a value stops it matching anything saved under the old text.
    /// </summary>
    public static readonly string FacebookId = "facebookId";
    public static readonly string GameCenterId = "gamecenter.id";
    public static readonly string DeviceId = "device_id";
    public static readonly string SettingMusic = "setting.music";
    public static readonly string SettingSFX = "setting.sfx";
    public static readonly string LoadingTipIndex = "loadingTipIndex";
    public static readonly string CurLocalEnergyNotifIndex = "curLocalEnergyNotifIndex";
    public static readonly string CurTrainingActivityNotifIndex = "curTrainingActivityNotifIndex";
    public static readonly string SnsSubscriptionInfo = "snsSubscriptionInfo";
    /// <summary>
    /// The text style of the keys varies across the list, so each value has to be copied exactly
    /// rather than inferred from the field name.
    /// </summary>
    public static readonly string SkipFTUE = "skip_ftue";
    public static readonly string SetHorseToMission = "set_horse_to_mission";
    public static readonly string ResetUser = "resetUser";
    public static readonly string WipeData = "wipeData";
    public static readonly string SkipGameplay = "skip_gameplay";
    public static readonly string ForceDailyBonus = "force_daily_bonus";
    public static readonly string HasRedeemedDebugGift = "hasRedeemedDebugGift";
    public static readonly string UseOldMap = "useOldMap";
    public static readonly string DebugForceInterstitial = "DebugForceInterstitial";

    // Stats
    public static readonly string TotalCashPurchased = "user.total_cash_purchased";

    // Ephemeral state
    public static readonly string LearnedStartMechanic = "learnedStartMechanic";
    public static readonly string LearnedWhipMechanic = "learnedWhipMechanic";
    public static readonly string RateVersion = "rateVersion";
    public static readonly string LastEnergyFill = "lastEnergyFill";

    // User state
    public static readonly string LanguagePref = "user.languagepref";

    // First time user state
    public static readonly string FirstTimeEnergyGrant = "firstTimeEnergyGrant";
    public static readonly string IsFirstTimeOfferAvailable = "isFirstTimeOfferAvailable";

    // Dynamic difficulty
    public static readonly string DynamicDifficultyFudge = "dynamicDifficultyFudge";

    // Loading notifs
    public static readonly string DailyBonusNotifIndex = "dailyBonusNotifIndex";

    // Horse upgrades
    public static readonly string UpgradeProgress = "upgrade.progress."; // Of the form: upgrade.progress.{userHorseId}.{upgradeName} = {currentUpgradeLevel}

    // Leaderboards
    public static readonly string CurrentLeaderboardExpirationDateTime = "CurrentLeaderboardExpirationDateTime";

    /// <summary>
    /// From here on, each string equals its field name exactly.
    /// </summary>
    public static readonly string HasLearnedAboutOnlineStakes = "HasLearnedAboutOnlineStakes";
    public static readonly string HasLeaderboardAwardsPending = "HasLeaderboardAwardsPending";

    public static readonly string NumWagerBuybacksToday = "NumWagerBuybacksToday";

    public static readonly string AllInCooldownTime = "AllInCooldownTime";

    public static readonly string UniqueLocalNotifId = "UniqueLocalNotifId";

	public static readonly string CountryCodeOverride = "CountryCodeOverride";

	public static readonly string CurrentVersion = "CurrentVersion";

    public static readonly string AlwaysWin = "AlwaysWin";
}
