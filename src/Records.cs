/*
 * Plain classes that Newtonsoft.Json turns into the saved JSON, with MainRecord as the root that
 * PersistentData writers fill and read. Most value fields are nullable, so a field missing from
 * stored JSON comes back as null rather than a default. The conflict score, for one, treats a null
 * counter as 0.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class HorseRecord {
	public string name;
	public string jockeyname;
	public float? attr1;
	public float? attr2;
	public float? attr3;
	public float? attr4;
	public float? attr5;
	public float? minAttr1;
	public float? minAttr2;
	public float? minAttr3;
	public float? minAttr4;
	public int? number;
	public string jockeycolor;
	public string horsecolor;
	public string jockeyskin;
	public string mane;
	public string tail;
	public string breed;
	public int? tier;
	public string lifeStage;
	public string bornDate;
	public string adultDate;
	public int? maxForm;
	public bool? completedSecretTrainingOne;
	public bool? completedSecretTrainingTwo;
	/// <summary>
	/// Unlike its neighbours this is a plain int, so a missing value deserializes as 0.
	/// </summary>
	public int totalTrainingSessions;
	public string hybridtextureone;
	public string hybridtexturetwo;
	public string hybridcolormodstring;
	public float? hybridblendamount;
	public Dictionary<string, int> upgradeLevelIndexes;
	public HorseStatsRecord stats;
}

public class HorseStatsRecord {
	public int? starts;
	public int? firsts;
	public int? seconds;
	public int? thirds;
	public int? totalEarnings;
	public float? fastestSprint;
	public float? fastestFull;
	public int? horseValue;
	public int? majorRacesWon;
	public int? championshipRacesWon;
}

public class LocalizationRecord {
	public string language;
}

/// <summary>
/// Save builds a new one each time, and conflict resolution deserializes one for each side to
/// compare region progress.
/// </summary>
public class MainRecord {
	public int? version;
	public UserRecord user;
	public UserHorseManagerRecord horseManagerRecord;
	public RegionDataManagerRecord regionDataManagerRecord;
	public LocalizationRecord localization;
	public UpgradeManagerRecord upgradeManager;
	public TrainingManagerRecord trainingManager;
}


public class RegionDataManagerRecord {
	public int? currentRegionIdx;
	public int? tierBeforeSeason;
	/// <summary>
	/// Keyed by region index. ComputeProgressScore iterates these values directly, so this
	/// dictionary must be present in any record it scores.
	/// </summary>
	public Dictionary<int, RegionRecord> regions;
}

public class RegionRecord {
	public int? index;
	/// <summary>
	/// Amateur, major and championship are the three counters summed into the conflict progress
	/// score.
	/// </summary>
	public int? curIdxAmateur;
	public int? curIdxMajor;
	public int? curIdxTraining;
	public int? curIdxFTUE;
	public int? curIdxChampionship;
    public int? curIdxSeasonal;
	public bool? isLocked;
	public bool? sawDefeatedPopup;
	public bool? sawBreedingPopup;
	public bool? sawChampionshipUnlockedPopup;
}

public class TrainingActivityRecord {
	public string completionDate;
	public string state;
	public float[] rewards;
}

public class TrainingManagerRecord {
	public Dictionary<string, TrainingActivityRecord> inProgressTraining;
}

public class UpgradeManagerRecord {
	[Obsolete("use inProgressUpgrades2")]
	public Dictionary<string, UpgradeRecord> inProgressUpgrades;

    /// <summary>
    /// The list that replaces the obsolete dictionary above; both remain public fields and so both
    /// are serialized.
    /// </summary>
    public List<UpgradeRecord> inProgressUpgrades2;
}

public class UpgradeRecord {
	public int? tier;
	public string category;
	public string completionDate;
}

public class UserHorseManagerRecord {
	public int? activeHorseTier;
	public Dictionary<int, HorseRecord> horses;
}
