/*
 * Holds one racehorse's data: attributes and their floors, appearance strings, life stage, dates,
 * training flags, upgrade level indexes for its tier, and a nested Stats race record. Each
 * property setter except isManaged writes its backing field and then, only when the horse is
 * managed, marks persistent storage dirty through HandleUpdate. Stats does the same from its own
 * isManaged flag, which the horse's isManaged and stats setters keep in step. A horse is either
 * built fresh by the constructor or filled from a HorseRecord by InitializeFromRecord, and turned
 * back into a record by GenerateRecord. Race results come in through the Update and AddTo methods,
 * which go through the Stats setters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Horse {
    private string _name;
    private string _jockeyname;
    private float _attr1;
    private float _attr2;
    private float _attr3;
    private float _attr4;
    private float _attr5;
    /// <summary>
    /// Attribute floors; ComputeMaxAttributeValues starts each maxAttr from the matching floor, and
    /// EnsureUpgradeBasedMinimumAttributes adds owned upgrade boosts on top of them.
    /// </summary>
    private float _minAttr1;
    private float _minAttr2;
    private float _minAttr3;
    private float _minAttr4;
    private int _number;
    private string _jockeycolor;
    private string _horsecolor;
    private string _jockeyskin;
    private string _mane;
    private string _tail;
    private string _breed;
    private int _maxForm;
    private int _tier;
    private LifeStage _lifeStage;
    private TTDateTime _bornDate;
    private TTDateTime _adultDate;
    private bool _completedSecretTrainingOne;
    private bool _completedSecretTrainingTwo;
    private int _totalTrainingSessions;
    private string _hybridtextureone;
    private string _hybridtexturetwo;
    /// <summary>
    /// The hybrid tint is stored as text; hybridColorMod converts it to and from a Color through
    /// TTUtils on every get and set.
    /// </summary>
    private string _hybridcolormodstring;
    private float _hybridblendamount;

    /// <summary>
    /// While false, no setter here touches persistent storage, so building or filling a horse
    /// before it is handed to storage marks nothing dirty.
    /// </summary>
    private bool _isManaged = false;

    /// <summary>
    /// Derived ceilings written only by ComputeMaxAttributeValues; they are plain fields without
    /// HandleUpdate and GenerateRecord does not store them, so they must be recomputed after any
    /// load.
    /// </summary>
    public float maxAttr1;
    public float maxAttr2;
    public float maxAttr3;
    public float maxAttr4;

    /// <summary>
    /// Neither InitializeFromRecord nor GenerateRecord reads or writes cost, costcurrency,
    /// finishPos, finishDist, finishTime or didInstantFinishFoal.
    /// </summary>
    public int cost;
    public string costcurrency;

    public int finishPos; // 1 - first place, 2 - second place, 3 - third place
    public float finishDist;
    public float finishTime;

    public bool didInstantFinishFoal;

    // Stats
    public class Stats {
        /// <summary>
        /// Per-horse race record whose setters mark storage dirty only when its own isManaged flag
        /// is true; the horse keeps that flag in step with its own.
        /// </summary>
        private int _starts;
        private int _firsts;
        private int _seconds;
        private int _thirds;
        private int _totalEarnings;
        private float _fastestSprint;
        private float _fastestFull;
        private int _horseValue;
        private int _majorRacesWon;
        private int _championshipRacesWon;

        public bool isManaged;

        public Stats() {
            this.isManaged = false;

            this._starts = 0;
            this._firsts = 0;
            this._seconds = 0;
            this._thirds = 0;
            this._totalEarnings = 0;
            // Best times start at 999 so that the first race time below that replaces them in
            // UpdateBestSprintRaceTimeStat and UpdateBestFullRaceTimeStat.
            this._fastestSprint = 999.0f;
            this._fastestFull = 999.0f;
            this._horseValue = 0;
            this._majorRacesWon = 0;
            this._championshipRacesWon = 0;
        }

        public int starts {
            get { return _starts; }
            set {
                _starts = value;
                HandleUpdate();
            }
        }
        public int firsts {
            get { return _firsts; }
            set {
                _firsts = value;
                HandleUpdate();
            }
        }
        public int seconds {
            get { return _seconds; }
            set {
                _seconds = value;
                HandleUpdate();
            }
        }
        public int thirds {
            get { return _thirds; }
            set {
                _thirds = value;
                HandleUpdate();
            }
        }
        public int totalEarnings {
            get { return _totalEarnings; }
            set
            {
                _totalEarnings = value;
                HandleUpdate();
            }
        }
        public float fastestSprint {
            get { return _fastestSprint; }
            set { 
                _fastestSprint = value;
                HandleUpdate();
            }
        }
        public float fastestFull {
            get { return _fastestFull; }
            set { 
                _fastestFull = value;
                HandleUpdate();
            }
        }

        /// <summary>
        /// The getter recomputes the value and overwrites the backing field on every read, so a
        /// value given to the setter or loaded from a record is replaced the next time it is read.
        /// </summary>
        public int horseValue {
            get
            {
                _horseValue = CalculateHorseValue();
                return _horseValue;
            }
            set
            {
                _horseValue = value;
                HandleUpdate();
            }
        }
        public int majorRacesWon {
            get { return _majorRacesWon; }
            set { 
                _majorRacesWon = value;
                HandleUpdate();
            }
        }
        public int championshipRacesWon {
            get { return _championshipRacesWon; }
            set { 
                _championshipRacesWon = value;
                HandleUpdate();
            }
        }

        /// <summary>
        /// Rewards placings and earnings and subtracts 10000 for each start outside the top three,
        /// so the result can be negative. Example: 10 starts, 2 firsts, 1 second, 1 third, earnings
        /// 500 gives 20000 + 1000 + 100 + 1000 = 22100, minus 6 × 10000, so -37900.
        /// </summary>
        private int CalculateHorseValue() {
            int horseValue = 0;

            horseValue += this._firsts * 10000;
            horseValue += this._seconds * 1000;
            horseValue += this._thirds * 100;
            horseValue += this._totalEarnings * 2;

            int otherFinishes = this._starts - (this._firsts + this._seconds + this._thirds);
            horseValue -= otherFinishes * 10000;

            return horseValue;
        }

        /// <summary>
        /// Each field keeps its current value as the default passed to GetValueOrDefault. The
        /// defaults for the two big-race counts come from the current region's indexes minus one,
        /// or 0 when no region data is found; for example, curIdxMajor 3 gives 2. Returns this so
        /// calls can be chained.
        /// </summary>
        public Stats InitializeFromRecord(HorseStatsRecord record) {
            this._starts = RecordUtils.GetValueOrDefault(record.starts, this._starts);
            this._firsts = RecordUtils.GetValueOrDefault(record.firsts, this._firsts);
            this._seconds = RecordUtils.GetValueOrDefault(record.seconds, this._seconds);
            this._thirds = RecordUtils.GetValueOrDefault(record.thirds, this._thirds);
            this._totalEarnings = RecordUtils.GetValueOrDefault(record.totalEarnings, this._totalEarnings);
            this._fastestSprint = RecordUtils.GetValueOrDefault(record.fastestSprint, this._fastestSprint);
            this._fastestFull = RecordUtils.GetValueOrDefault(record.fastestFull, this._fastestFull);
            this._horseValue = RecordUtils.GetValueOrDefault(record.horseValue, this._horseValue);

            RegionData rd = RegionDataManager.Instance.GetRegionDataForTier(RegionDataManager.Instance.CUR_REGION);
            int major = 0;
            int champs = 0;
            if (rd != null) {
                major = rd.curIdxMajor - 1;
                champs = rd.curIdxChampionship - 1;
            }
            this._majorRacesWon = RecordUtils.GetValueOrDefault(record.majorRacesWon, major);
            this._championshipRacesWon = RecordUtils.GetValueOrDefault(record.championshipRacesWon, champs);

            return this;
        }

        /// <summary>
        /// Every setter calls this without arguments, so forceSync is always false here.
        /// </summary>
        private void HandleUpdate(bool forceSync = false)
        {
            if (isManaged) {
                PhotoFinish.Storage.PersistentData.SetDirty(forceSync);
            }
        }
    }
    /// <summary>
    /// Created together with the horse and unmanaged until the horse's isManaged or stats setter
    /// copies the horse's flag onto it.
    /// </summary>
    private Stats _stats = new Stats();
    /// <summary>
    /// Maps each upgrade category of the tier to the index of its next level; indexes start at 1,
    /// and GetLastUpgradeLevel reports one below the stored index.
    /// </summary>
    private Dictionary<string, int> _upgradeLevelIndexes = new Dictionary<string, int>();

    public enum LifeStage { UNBORN, FOAL, ADULT }

    //constructor for horses -- generates new random horse
    public Horse(int tier = 1) {
        // Cleared before name is assigned through its property, so the HandleUpdate call in that
        // setter does nothing while the horse is being built.
        this._isManaged = false;

        // Asks HorseTypeManager for one unique name and takes the only entry returned.
        this.name = GenerateHorseName();

        // Attributes and their floors start at 100 whatever the tier argument is; only
        // MakeConsistentWithTier scales them by tier.
        this._attr1 = 100;
        this._attr2 = 100;
        this._attr3 = 100;
        this._attr4 = 100;
        this._attr5 = 0;

        this._minAttr1 = 100;
        this._minAttr2 = 100;
        this._minAttr3 = 100;
        this._minAttr4 = 100;

        this._number = 1;
        this._jockeyname = GenerateJockeyName();
		this._jockeycolor = "Shirt_BlackYellow";
		this._horsecolor = "Horse_Black";
		this._jockeyskin = GenerateSkinTone ();
		this._mane = "Mane_Black";
		this._tail = "Tail_Black";
        this._tier = tier;
        // An ADULT horse gets its ceilings from the tier's upgrades, not from _maxForm, when
        // ComputeMaxAttributeValues runs at the end of the constructor.
        this._lifeStage = LifeStage.ADULT;
        this._breed = "standard";
        this._maxForm = 10;

        // hybrid transforms
        this._hybridblendamount = 0.0f;
        this._hybridtextureone = string.Empty;
        this._hybridtexturetwo = string.Empty;
        this._hybridcolormodstring = string.Empty;

		//init upgrades
        foreach(string u in UpgradeManager.Instance.GetUpgradesList(tier)) {
            // Every upgrade listed for the tier starts at next-level index 1.
            _upgradeLevelIndexes[u] = 1;
		}

        finishPos = 1;
		finishDist = 0.0f;
		// -1 stands for a finish time that has not been recorded yet.
		finishTime = -1.0f;

        //compute the max attributes
        ComputeMaxAttributeValues();
    }

    #region PROPERTIES
    public string name {
        get { return _name; }
        set {
            _name = value;
            HandleUpdate();
        }
    }
    public string jockeyname {
        get { return _jockeyname; }
        set {
            _jockeyname = value;
            HandleUpdate();
        }
    }
    public float attr1 {
        get { return _attr1; }
        set {
            _attr1 = value;
            HandleUpdate();
        }
    }
    public float attr2 {
        get { return _attr2; }
        set {
            _attr2 = value;
            HandleUpdate();
        }
    }
    public float attr3 {
        get { return _attr3; }
        set {
            _attr3 = value;
            HandleUpdate();
        }
    }
    public float attr4 {
        get { return _attr4; }
        set {
            _attr4 = value;
            HandleUpdate();
        }
    }
    public float attr5 {
        get { return _attr5; }
        set {
            _attr5 = value;
            HandleUpdate();
        }
    }

    public float minAttr1 {
        get { return _minAttr1; }
        set {
            _minAttr1 = value;
            HandleUpdate();
        }
    }
    public float minAttr2 {
        get { return _minAttr2; }
        set {
            _minAttr2 = value;
            HandleUpdate();
        }
    }
    public float minAttr3 {
        get { return _minAttr3; }
        set {
            _minAttr3 = value;
            HandleUpdate();
        }
    }
    public float minAttr4 {
        get { return _minAttr4; }
        set {
            _minAttr4 = value;
            HandleUpdate();
        }
    }
    public int number {
        get { return _number; }
        set {
            _number = value;
            HandleUpdate();
        }
    }
    public string jockeycolor {
        get { return _jockeycolor; }
        set {
            _jockeycolor = value;
            HandleUpdate();
        }
    }
    public string horsecolor {
        get { return _horsecolor; }
        set {
            _horsecolor = value;
            HandleUpdate();
        }
    }
    public string jockeyskin {
        get { return _jockeyskin; }
        set {
            _jockeyskin = value;
            HandleUpdate();
        }
    }
    public string mane {
        get { return _mane; }
        set {
            _mane = value;
            HandleUpdate();
        }
    }
    public string tail {
        get { return _tail; }
        set {
            _tail = value;
            HandleUpdate();
        }
    }
    public string breed {
        get { return _breed; }
        set {
            _breed = value;
            HandleUpdate();
        }
    }
    public int maxForm {
        get { return _maxForm; }
        set {
            _maxForm = value;
            HandleUpdate();
        }
    }
    public int tier {
        get { return _tier; }
        set {
            _tier = value;
            HandleUpdate();
        }
    }

    public LifeStage lifeStage {
        get { return _lifeStage; }
        set {
            _lifeStage = value;
            HandleUpdate();
        }
    }
    public TTDateTime bornDate {
        get { return _bornDate; }
        set
        {
            _bornDate = value;
            HandleUpdate();
        }
    }
    public TTDateTime adultDate {
        get { return _adultDate; }
        set
        {
            _adultDate = value;
            HandleUpdate();
        }
    }

    public bool completedSecretTrainingOne {
        get { return _completedSecretTrainingOne; }
        set {
            _completedSecretTrainingOne = value;
            HandleUpdate();
        }
    }
    public bool completedSecretTrainingTwo {
        get { return _completedSecretTrainingTwo; }
        set {
            _completedSecretTrainingTwo = value;
            HandleUpdate();
        }
    }
    public int totalTrainingSessions {
        get { return _totalTrainingSessions; }
        set {
            _totalTrainingSessions = value;
            HandleUpdate();
        }
    }

    public string hybridtextureone {
        get { return _hybridtextureone; }
        set {
            _hybridtextureone = value;
            HandleUpdate();
        }
    }
    public string hybridtexturetwo {
        get { return _hybridtexturetwo; }
        set {
            _hybridtexturetwo = value;
            HandleUpdate();
        }
    }
    /// <summary>
    /// Reading the tint parses the stored string each time; writing it stores the colour as an RGBA
    /// string.
    /// </summary>
    public Color hybridColorMod {
        get { return TTUtils.StringToColor(_hybridcolormodstring); }
        set {
            _hybridcolormodstring = TTUtils.ColorToRGBAString(value);
            HandleUpdate();
        }
    }
    public float hybridblendamount {
        get { return _hybridblendamount; }
        set {
            _hybridblendamount = value;
            HandleUpdate();
        }
    }

    /// <summary>
    /// A newly assigned Stats takes on the horse's managed flag, so its own setters mark storage
    /// dirty only when the horse is managed.
    /// </summary>
    public Stats stats {
        get { return _stats; }
        set {
            _stats = value;
            _stats.isManaged = _isManaged;
            HandleUpdate();
        }
    }

    /// <summary>
    /// Changing the flag does not mark storage dirty; it only turns dirty marking on or off for the
    /// horse and its Stats.
    /// </summary>
    public bool isManaged {
        get { return _isManaged; }
        set {
            _isManaged = value;
            _stats.isManaged = value;
        }
    }

    // END PROPERTIES
    #endregion

public Horse InitializeFromRecord(HorseRecord record) {
    // Writes backing fields directly instead of going through the setters, so loading never marks
    // storage dirty. Each field keeps its current value as the default when the record's value is
    // missing.
    this._name = RecordUtils.GetValueOrDefault(record.name, this._name);
    this._jockeyname = RecordUtils.GetValueOrDefault(record.jockeyname, this._jockeyname);
    this._attr1 = RecordUtils.GetValueOrDefault(record.attr1, this._attr1);
    this._attr2 = RecordUtils.GetValueOrDefault(record.attr2, this._attr2);
    this._attr3 = RecordUtils.GetValueOrDefault(record.attr3, this._attr3);
    this._attr4 = RecordUtils.GetValueOrDefault(record.attr4, this._attr4);
    this._attr5 = RecordUtils.GetValueOrDefault(record.attr5, this._attr5);
    this._minAttr1 = RecordUtils.GetValueOrDefault(record.minAttr1, this._minAttr1);
    this._minAttr2 = RecordUtils.GetValueOrDefault(record.minAttr2, this._minAttr2);
    this._minAttr3 = RecordUtils.GetValueOrDefault(record.minAttr3, this._minAttr3);
    this._minAttr4 = RecordUtils.GetValueOrDefault(record.minAttr4, this._minAttr4);
    this._number = RecordUtils.GetValueOrDefault(record.number, this._number);
    this._jockeycolor = RecordUtils.GetValueOrDefault(record.jockeycolor, this._jockeycolor);
    this._horsecolor = RecordUtils.GetValueOrDefault(record.horsecolor, this._horsecolor);
    this._jockeyskin = RecordUtils.GetValueOrDefault(record.jockeyskin, this._jockeyskin);
    this._mane = RecordUtils.GetValueOrDefault(record.mane, this._mane);
    this._tail = RecordUtils.GetValueOrDefault(record.tail, this._tail);
    this._breed = RecordUtils.GetValueOrDefault(record.breed, this._breed);
    this._maxForm = RecordUtils.GetValueOrDefault(record.maxForm, this._maxForm);
    this._tier = RecordUtils.GetValueOrDefault(record.tier, this._tier);

    this._hybridtextureone = RecordUtils.GetValueOrDefault(record.hybridtextureone, this._hybridtextureone);
    this._hybridtexturetwo = RecordUtils.GetValueOrDefault(record.hybridtexturetwo, this._hybridtexturetwo);
    this._hybridcolormodstring = RecordUtils.GetValueOrDefault(record.hybridcolormodstring, this._hybridcolormodstring);
    this._hybridblendamount = RecordUtils.GetValueOrDefault(record.hybridblendamount, this._hybridblendamount);

    // The life stage is stored as the enum name. Enum.Parse is case-sensitive here, so "FOAL"
    // loads as FOAL, while "Foal" or any unknown text throws ArgumentException and falls back to
    // ADULT.
    string lifeStageString = RecordUtils.GetValueOrDefault(record.lifeStage, this._lifeStage.ToString());
    try {
        this._lifeStage = (LifeStage)System.Enum.Parse (typeof(LifeStage), lifeStageString);
    }
    catch (System.ArgumentException)
    {
        this._lifeStage = LifeStage.ADULT;
    }

    this._bornDate = RecordUtils.GetValueOrDefault(record.bornDate, this._bornDate);
    this._adultDate = RecordUtils.GetValueOrDefault(record.adultDate, this._adultDate);

    this._completedSecretTrainingOne = RecordUtils.GetValueOrDefault(record.completedSecretTrainingOne, this._completedSecretTrainingOne);
    this._completedSecretTrainingTwo = RecordUtils.GetValueOrDefault(record.completedSecretTrainingTwo, this._completedSecretTrainingTwo);
    this._totalTrainingSessions = RecordUtils.GetValueOrDefault(record.totalTrainingSessions, this._totalTrainingSessions);

    Dictionary<string, int> upgradeLevelIndexes = new Dictionary<string, int>();
    // Only upgrades listed for the loaded tier are kept. An upgrade the record lacks starts at index
    // 1, as the constructor sets it, so load the tier before this loop.
    foreach (string u in UpgradeManager.Instance.GetUpgradesList(this._tier)) {
        int savedIndex;
        // The record's upgrade map must be non-null. Example: a record holding {X: 3} with tier
        // list X, Y loads X as 3 and Y as 1.
        upgradeLevelIndexes[u] = record.upgradeLevelIndexes.TryGetValue(u, out savedIndex) ? savedIndex : 1;
    }

    this._upgradeLevelIndexes = upgradeLevelIndexes;

    // Stats are loaded into the existing Stats object, so it keeps its isManaged flag;
    // record.stats is read here, so it must be present.
    this._stats.InitializeFromRecord(record.stats);

    // Ceilings are recomputed only after _tier, _lifeStage and the floors have all been loaded,
    // because they depend on all three.
    ComputeMaxAttributeValues();
    return this;
}

/* This shouldn't be for assigning values for the current horse.  It should only be for turning this horse into a record. */
public HorseRecord GenerateRecord() {
    // Builds a fresh record from the current field values. The upgrade map is copied into a new
    // dictionary, so later upgrades on the horse do not change the record.
    HorseRecord record = new HorseRecord();

    record.name = _name;
    record.jockeyname = _jockeyname;
    record.attr1 = _attr1;
    record.attr2 = _attr2;
    record.attr3 = _attr3;
    record.attr4 = _attr4;
    record.attr5 = _attr5;

    record.minAttr1 = _minAttr1;
    record.minAttr2 = _minAttr2;
    record.minAttr3 = _minAttr3;
    record.minAttr4 = _minAttr4;

    record.number = _number;
    record.jockeycolor = _jockeycolor;
    record.horsecolor = _horsecolor;
    record.jockeyskin = _jockeyskin;
    record.mane = _mane;
    record.tail = _tail;

    record.breed = _breed;
    record.maxForm = _maxForm;
    record.tier = _tier;
    record.lifeStage = _lifeStage.ToString();
    record.bornDate = RecordUtils.Serialize(_bornDate);
    record.adultDate = RecordUtils.Serialize(_adultDate);

    record.completedSecretTrainingOne = _completedSecretTrainingOne;
    record.completedSecretTrainingTwo = _completedSecretTrainingTwo;
    record.totalTrainingSessions = _totalTrainingSessions;

    record.upgradeLevelIndexes = new Dictionary<string, int>();
    foreach(KeyValuePair<string, int> kv in _upgradeLevelIndexes) {
        record.upgradeLevelIndexes.Add(kv.Key, kv.Value);
    }

    record.hybridblendamount = _hybridblendamount;
    record.hybridcolormodstring = _hybridcolormodstring;
    record.hybridtextureone = _hybridtextureone;
    record.hybridtexturetwo = _hybridtexturetwo;

    record.stats = new HorseStatsRecord();
    record.stats.starts = _stats.starts;
    record.stats.firsts = _stats.firsts;
    record.stats.seconds = _stats.seconds;
    record.stats.thirds = _stats.thirds;
    record.stats.totalEarnings = _stats.totalEarnings;
    record.stats.fastestSprint = _stats.fastestSprint;
    record.stats.fastestFull = _stats.fastestFull;
    // Goes through the getter, so the record stores the freshly computed value rather than the
    // stored field.
    record.stats.horseValue = _stats.horseValue;
    record.stats.majorRacesWon = _stats.majorRacesWon;
    record.stats.championshipRacesWon = _stats.championshipRacesWon;

    return record;
}

/// <summary>
/// One below the stored next-level index; for example, a stored 3 gives 2. A category that is not
/// in the map throws KeyNotFoundException.
/// </summary>
public int GetLastUpgradeLevel(string category) {
    return this._upgradeLevelIndexes[category] - 1;
}

public int GetNextUpgradeLevel(string category) {
    return this._upgradeLevelIndexes[category];
}

/// <summary>
/// Writes the same map as SetUpgradeLevelIndex but does not call HandleUpdate.
/// </summary>
public void SetNextUpgradeLevel(string category, int index) {
    this._upgradeLevelIndexes[category] = index;
}

private string GenerateSkinTone() {
    // Random.Range with int arguments excludes the upper bound, so the result is "Skintone1"
    // through "Skintone6".
    int toneNumber = UnityEngine.Random.Range (1, 7);
    return "Skintone" + toneNumber;
}

public string GenerateJockeyName() {
    string jockeyName = "Jack Fielding";

    ArrayList names = new ArrayList();
    string jockeyNamesData = GameData.GetJockeyNamesData();
    // Rows are split on the newline character; every row is a candidate, including an empty one
    // left by a trailing newline.
    string[] jockeyNameRows = jockeyNamesData.Split("\n"[0]);
    foreach(string jockeyname in jockeyNameRows) {
        names.Add(jockeyname);
    }

    // Picks a row uniformly from indexes 0 through Count - 1.
    int jockeyNameIndex = UnityEngine.Random.Range(0, names.Count);
    jockeyName = names[jockeyNameIndex].ToString();

    return jockeyName;
}

public string GenerateHorseName() {
    string[] names = HorseTypeManager.Instance.GetUniqueHorseNames(1);
    return names[0];
}

public void ComputeMaxAttributeValues() {
	// FOAL example: minAttr1 100 with _maxForm 10 gives maxAttr1 110. For any other life stage,
	// the boost of every level of every category in the tier is added, whatever has been bought;
	// for example, levels with boost_attr1 5 and 15 give 120.
	maxAttr1 = _minAttr1;
	maxAttr2 = _minAttr2;
	maxAttr3 = _minAttr3;
	maxAttr4 = _minAttr4;
	
    if(_lifeStage == LifeStage.FOAL) {
		maxAttr1 += _maxForm;
		maxAttr2 += _maxForm;
		maxAttr3 += _maxForm;
		maxAttr4 += _maxForm;
	}
	else {
        UpgradeManager.TierUpgrades tierUpgrades = UpgradeManager.Instance.GetTierUpgrades(_tier);
        foreach (UpgradeManager.UpgradeLevels levels in tierUpgrades.Values) {
            foreach(Upgrade u in levels.Values) {
                maxAttr1 += u.boost_attr1;
                maxAttr2 += u.boost_attr2;
                maxAttr3 += u.boost_attr3;
                maxAttr4 += u.boost_attr4;
            }
        }
	}
}

public int GetHorseValue() {
    // A separate measure from Stats.horseValue: it uses attributes, truncated to int, with
    // different weights. Example: earnings 500 and every attribute at 100 gives 1000 + 7500 + 7100
    // + 7300 + 7900 = 30800.
    int horseValue = this._stats.totalEarnings * 2;
    horseValue += ((int)this._attr1) * 75;
    horseValue += ((int)this._attr2) * 71;
    horseValue += ((int)this._attr3) * 73;
    horseValue += ((int)this._attr4) * 79;

    return horseValue;
}

public void AddToWinningsStat(int amount) {
    // Goes through the Stats setter, so storage is marked dirty only when the stats are managed.
    this._stats.totalEarnings += amount;
}

public void UpdateBestSprintRaceTimeStat(float raceTime) {
    // Only a strictly faster time replaces the best; an equal time leaves it unchanged.
    if(raceTime < this._stats.fastestSprint) {
        this._stats.fastestSprint = raceTime;
    }
}

public void UpdateBestFullRaceTimeStat(float raceTime) {
    if(raceTime < this._stats.fastestFull) {
        this._stats.fastestFull = raceTime;
    }
}

public void UpdateFinishStat(int place) {
    // Places outside 1 to 3 only add a start, and each such start lowers Stats.horseValue by
    // 10000; for example, place 5 raises starts only.
    if (place == 1) {
        this._stats.firsts += 1;
    }
    else if (place == 2) {
        this._stats.seconds += 1;
    }
    else if (place == 3) {
        this._stats.thirds += 1;
    }
    this._stats.starts += 1;
}

public void UpdateBigRacesWon(RegionData regionData) {
    // Replaces the counts with the region's indexes minus one, the same rule
    // Stats.InitializeFromRecord uses for its defaults.
    this._stats.majorRacesWon = regionData.curIdxMajor - 1;
    this._stats.championshipRacesWon = regionData.curIdxChampionship - 1;
}

public int GetUpgradeLevelIndex(string upgrade) {
    return this._upgradeLevelIndexes[upgrade];
}

public void SetUpgradeLevelIndex(string upgrade, int index) {
    // Unlike SetNextUpgradeLevel, this marks storage dirty when the horse is managed.
    this._upgradeLevelIndexes[upgrade] = index;
    HandleUpdate();
}

#region HELPERS
/// <summary>
/// Every call in this class passes no argument, so forceSync is always false.
/// </summary>
private void HandleUpdate(bool forceSync = false) {
    if (_isManaged) {
        PhotoFinish.Storage.PersistentData.SetDirty(forceSync);
    }
}
#endregion

/*
 * This method is used to try and fix any data that hasn't been loaded correctly and will cause the Horse to be in a not optimal state.
 */
public void MakeConsistentWithTier(int tier) {
    // Acts only when the stored tier differs from the given one. For tiers up to 10 it sets the
    // tier and resets every attribute and floor to tier × 100, for example 300 for tier 3. Above
    // 10 the fields are left alone, but the ceilings are still recomputed for the stored tier. It
    // writes fields directly, so nothing is marked dirty.
    if (this._tier != tier) {
        Logger.Error("Detected incorrect tier!  Fixing...");

        Logger.Error("FIGURE OUT WHY THIS IS DOING THIS...");

        if (tier <= 10) {
            this._tier = tier;

            this._minAttr1 = tier * 100;
            this._minAttr2 = tier * 100;
            this._minAttr3 = tier * 100;
            this._minAttr4 = tier * 100;

            this._attr1 = tier * 100;
            this._attr2 = tier * 100;
            this._attr3 = tier * 100;
            this._attr4 = tier * 100;
        }
        
        ComputeMaxAttributeValues();
    }
}

public void EnsureUpgradeBasedMinimumAttributes() {
    // Adult horses only. The minimum is the floor plus the boosts of each upgrade level below the
    // category's next-level index; for example, next index 3 counts levels 1 and 2. Any attribute
    // below its minimum is raised to it and higher ones are kept. Every category in the tier table
    // must have an entry in the map, or the lookup throws.
    if (this._lifeStage == LifeStage.ADULT) {
        float currentMinAttr1 = this._minAttr1;
        float currentMinAttr2 = this._minAttr2;
        float currentMinAttr3 = this._minAttr3;
        float currentMinAttr4 = this._minAttr4;
        
        UpgradeManager.TierUpgrades tierUpgrades = UpgradeManager.Instance.GetTierUpgrades(this._tier);
        foreach (UpgradeManager.UpgradeLevels levels in tierUpgrades.Values) {
            foreach(Upgrade u in levels.Values) {
                if (this._upgradeLevelIndexes[u.category] > u.level) {
                    currentMinAttr1 += u.boost_attr1;
                    currentMinAttr2 += u.boost_attr2;
                    currentMinAttr3 += u.boost_attr3;
                    currentMinAttr4 += u.boost_attr4;
                }
            }
        }

        if (_attr1 < currentMinAttr1 || _attr2 < currentMinAttr2 || _attr3 < currentMinAttr3 || _attr4 < currentMinAttr4) {
            Logger.Error("Detected missing upgrade attributes!  Fixing...");
            
            this._attr1 = Mathf.Max(this._attr1, currentMinAttr1);
            this._attr2 = Mathf.Max(this._attr2, currentMinAttr2);
            this._attr3 = Mathf.Max(this._attr3, currentMinAttr3);
            this._attr4 = Mathf.Max(this._attr4, currentMinAttr4);
        }
    }
}
}
