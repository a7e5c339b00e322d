/*
 * Holds one tier's mission tables by race type, the current index into each, and the lock and
 * popup-seen flags. It copies that progress to and from a RegionRecord. GenerateRecord snapshots
 * the fields into a new record. InitializeFromRecord overwrites them from one, passing each
 * field's current value to RecordUtils.GetValueOrDefault as the fallback. The mission tables
 * themselves are never written to or read from the record here.
 */
using System.Collections.Generic;

/// <summary>
/// One tier's mission tables, keyed by race index, and the player's progress through them.
/// Progress indices start at 1.
/// </summary>
public class RegionData
{
	public Dictionary<int, Mission> FTUERaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> CircuitRaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> MajorRaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> OnlineStakesRaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> ChampionshipRaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> TrainingRaces = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> SeasonalRaces = new Dictionary<int, Mission>();

	public int curIdxFTUE = 1;
	public int curIdxCircuit = 1;
	public int curIdxMajor = 1;
	/// <summary>
	/// Neither GenerateRecord nor InitializeFromRecord touches this index, so it keeps whatever
	/// value this object already had.
	/// </summary>
	public int curIdxOnlineStakes = 1;
	public int curIdxChampionship = 1;
	public int curIdxTraining = 1;
	public int curIdxSeasonal = 1;

	public bool isLocked;
	public bool sawDefeatedPopup;
	public bool sawBreedingPopup;
	public bool sawChampionshipUnlockedPopup;

	/// <summary>
	/// Set only by the constructor and written out as the record's index; InitializeFromRecord
	/// never reads it back.
	/// </summary>
	private int _tier;

	public RegionData(int tier, bool locked)
	{
		_tier = tier;
		isLocked = locked;
	}

	/// <summary>
	/// The online stakes index is not saved; the record keeps the circuit index as curIdxAmateur.
	/// </summary>
	public RegionRecord GenerateRecord()
	{
		return new RegionRecord {
			index = _tier, curIdxAmateur = curIdxCircuit, curIdxMajor = curIdxMajor, curIdxTraining = curIdxTraining,
			curIdxFTUE = curIdxFTUE, curIdxChampionship = curIdxChampionship, curIdxSeasonal = curIdxSeasonal,
			isLocked = isLocked, sawDefeatedPopup = sawDefeatedPopup, sawBreedingPopup = sawBreedingPopup,
			sawChampionshipUnlockedPopup = sawChampionshipUnlockedPopup
		};
	}

	public void InitializeFromRecord(RegionRecord r)
	{
		// The record's curIdxAmateur field feeds the circuit index, the reverse of the mapping
		// GenerateRecord uses.
		curIdxCircuit = RecordUtils.GetValueOrDefault(r.curIdxAmateur, curIdxCircuit);
		curIdxMajor = RecordUtils.GetValueOrDefault(r.curIdxMajor, curIdxMajor);
		curIdxTraining = RecordUtils.GetValueOrDefault(r.curIdxTraining, curIdxTraining);
		curIdxFTUE = RecordUtils.GetValueOrDefault(r.curIdxFTUE, curIdxFTUE);
		curIdxChampionship = RecordUtils.GetValueOrDefault(r.curIdxChampionship, curIdxChampionship);
		curIdxSeasonal = RecordUtils.GetValueOrDefault(r.curIdxSeasonal, curIdxSeasonal);
		// Lock state comes back from the record too, taking the place of the locked value the
		// constructor was given.
		isLocked = RecordUtils.GetValueOrDefault(r.isLocked, isLocked);
		sawDefeatedPopup = RecordUtils.GetValueOrDefault(r.sawDefeatedPopup, sawDefeatedPopup);
		sawBreedingPopup = RecordUtils.GetValueOrDefault(r.sawBreedingPopup, sawBreedingPopup);
		sawChampionshipUnlockedPopup = RecordUtils.GetValueOrDefault(r.sawChampionshipUnlockedPopup, sawChampionshipUnlockedPopup);
	}
}
