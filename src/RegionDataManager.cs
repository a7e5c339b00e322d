/*
 * Keeps the mission tables and progress for every region (tier) behind a single Instance that
 * Initialize creates. Initialize first builds an empty RegionData for regions 1 to MAX_REGIONS and
 * each special region, then parses the config rows into Mission entries filed by region, type and
 * index. Progress is a per-type index into those tables, treated as 1-based: a type is complete
 * once its index passes the race count. Changing regions raises the static events, progress
 * changes mark persistent data dirty, and WriteRecord/ReadRecord move the state to and from a
 * MainRecord, which can only be read after Initialize has created every region key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;
using PhotoFinish;

public class RegionDataManager : RecordWriter
{
	/// <summary>
	/// Set only by the first Initialize call; later calls keep the existing manager.
	/// </summary>
	public static RegionDataManager Instance;
	public delegate void RegionChangeHandler(int newRegion);
	public delegate void ViewRegionChangeHandler(int newViewRegion);
	public static event RegionChangeHandler OnRegionChange;
	public static event ViewRegionChangeHandler OnViewRegionChange;

	/// <summary>
	/// Bounds the regular regions, numbered 1 to MAX_REGIONS, used by the loops, range checks and
	/// NextRegion.
	/// </summary>
	public int MAX_REGIONS = 10;
	public int CUR_REGION = 1;
	public int CUR_VIEWING_REGION = 1;
	// The tier the player left for the race season, raced again once back on the main menu.
	public int TIER_BEFORE_SEASON;

	/// <summary>
	/// Region ids outside the regular range that still get a RegionData entry and accept missions.
	/// </summary>
	public int[] SPECIAL_REGIONS = {101};

	/// <summary>
	/// Keyed by region id; indexing a key that was never created throws, so callers must pass ids
	/// built by CreateBaseRegionData.
	/// </summary>
	private Dictionary<int, RegionData> RegionDataHash;



	/// <summary>
	/// The null check covers the case of no subscribers, where invoking the event would throw.
	/// </summary>
	public static void RaiseRegionChanged(int newRegion)
	{
		if (OnRegionChange != null)
			OnRegionChange(newRegion);
	}

	public static void RaiseViewRegionChanged(int newViewRegion)
	{
		if (OnViewRegionChange != null)
			OnViewRegionChange(newViewRegion);
	}

	/// <summary>
	/// A second call returns at once and ignores its configData, so mission data is parsed only
	/// once per run.
	/// </summary>
	public static void Initialize(string configData) 
    {
        if( Instance != null )
        {
            return;
        }

		Instance = new RegionDataManager();
		Instance.CUR_REGION = 1;

		Instance.CreateBaseRegionData();
		Instance.LoadMissionData(configData);
	}



	/// <summary>
	/// The lock check uses the newly set CUR_REGION, so the active tier moves only into unlocked
	/// regions, while the change event is raised either way.
	/// </summary>
	private void _ChangeCurRegion(int idx)
	{
		CUR_REGION = idx;
		if (CUR_REGION < 1)
			CUR_REGION = 1;

        if (!GetIsRegionLocked())
        {
			UserHorseManager.SetActiveTier( idx );
		}

		RaiseRegionChanged(idx);
	}

	/// <summary>
	/// Passes false to SetDirty, unlike the progress setters below, which pass true.
	/// </summary>
	public void ChangeCurRegion(int idx)
	{
		_ChangeCurRegion(idx);
		PhotoFinish.Storage.PersistentData.SetDirty( false );
	}

	/// <summary>
	/// The viewed region always changes, but the current region follows only when it is unlocked
	/// and the horse for that tier is an adult; otherwise only the view event fires.
	/// </summary>
	public void ChangeCurViewingRegion(int idx)
	{
		CUR_VIEWING_REGION = idx;
		if (!GetIsRegionLocked(idx))
		{
			Horse h = UserHorseManager.GetHorseByTier(idx);
			if (h != null && h.lifeStage == Horse.LifeStage.ADULT)
			{
				_ChangeCurRegion(idx);
			} 
		}

		RaiseViewRegionChanged(idx);
	}


	/// <summary>
	/// Saves each region's record under its id, plus the current region and the tier left for the
	/// season.
	/// </summary>
	public void WriteRecord(MainRecord mainRecord)
	{
		RegionDataManagerRecord rec = new RegionDataManagerRecord();
		
		rec.regions = new Dictionary<int, RegionRecord>();
		foreach (KeyValuePair<int, RegionData> pair in RegionDataHash)
		{
			rec.regions.Add(pair.Key, pair.Value.GenerateRecord());
		}
		
		rec.currentRegionIdx = CUR_REGION;
		rec.tierBeforeSeason = TIER_BEFORE_SEASON;
		
		mainRecord.regionDataManagerRecord = rec;
	}
	
	/// <summary>
	/// A missing record leaves the freshly built defaults; each saved region id must already exist
	/// in RegionDataHash or the lookup throws.
	/// </summary>
	public void ReadRecord(MainRecord mainRecord)
	{
		RegionDataManagerRecord rec = mainRecord.regionDataManagerRecord;
		if (rec == null)
			return;

		foreach (KeyValuePair<int, RegionRecord> pair in rec.regions)
		{
			RegionDataHash[pair.Key].InitializeFromRecord(pair.Value);
		}
		
		// Goes through _ChangeCurRegion, so loading also raises the region event and may set the
		// active tier; a missing value falls back to region 1 and tier 0.
		_ChangeCurRegion(rec.currentRegionIdx ?? 1);
		TIER_BEFORE_SEASON = rec.tierBeforeSeason ?? 0;
	}



	/// <summary>
	/// With MAX_REGIONS 10 this creates keys 1 to 10 plus 101; the second constructor argument is
	/// false only for region 1 and the special regions.
	/// </summary>
	private void CreateBaseRegionData()
	{
		RegionDataHash = new Dictionary<int, RegionData>();
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			RegionData rd = new RegionData(i, (i != 1));
			RegionDataHash[i] = rd;
		}

		foreach (int region in SPECIAL_REGIONS) {
			RegionData rd = new RegionData(region, false);
			RegionDataHash[region] = rd;
		}
	}

	/// <summary>
	/// Rows are split on '\n' and columns on '~'; a row with fewer than the 15 columns
	/// CreateMissionStruct reads, such as a trailing blank one, is skipped.
	/// </summary>
	private void LoadMissionData(string configData)
	{
		string[] rows = configData.Split('\n');

		foreach (string row in rows)
		{
			string[] columns = row.Split('~');
			if (columns.Length > 14)
			{
				Mission m = CreateMissionStruct(columns);
				AddMissionToRegionData(m);
			}
		}
	}

	/// <summary>
	/// Columns map in order: region, type, index, objective, reward, energy cost and four attribute
	/// requirements. Columns 10 to 14 pick options by exact match; e.g. "rainy" in column 11 gives
	/// RAINY and any other text keeps CLEAR. Only column 14 is lowercased before comparing.
	/// </summary>
	private Mission CreateMissionStruct(string[] data)
	{
		Mission m = new Mission();
		m.region = Helpers.IntFromString(data[0]);
		m.type = data[1];
		m.idx = Helpers.IntFromString(data[2]);
		m.objective = data[3];
		m.reward = (uint)Helpers.IntFromString(data[4]);
		m.energycost = Helpers.IntFromString(data[5]);
		m.req_attr1 = Helpers.FloatFromString(data[6]);
		m.req_attr2 = Helpers.FloatFromString(data[7]);
		m.req_attr3 = Helpers.FloatFromString(data[8]);
		m.req_attr4 = Helpers.FloatFromString(data[9]);
		m.req_attr5 = 0;
		m.length = RaceType.RaceLength.SPRINT;
		m.weather = RaceType.RaceWeather.CLEAR;
		m.currency = CollectibleType.Cash;
		m.surface = RaceType.Surface.DIRT;
		m.direction = RaceType.Direction.NORMAL;

		if (data[10] != null && data[10] == "full")
			m.length = RaceType.RaceLength.FULL;

		if (data[11] != null && data[11] == "sunset")
			m.weather = RaceType.RaceWeather.SUNSET;
		else if (data[11] != null && data[11] == "rainy")
			m.weather = RaceType.RaceWeather.RAINY;

		if (data[12] != null && data[12] == "seasonal")
			m.currency = CollectibleType.Seasonal;

		if (data[13] != null && data[13] == "grass")
			m.surface = RaceType.Surface.GRASS;

		if (data[14] != null && data[14].ToLower() == "reverse")
			m.direction = RaceType.Direction.REVERSE;

		// Reset here; AddMissionToRegionData turns it on for major and championship missions only.
		m.lockedreqs = false;
		return m;
	}

	/// <summary>
	/// Missions are filed under their own index, so a later row with the same region, type and
	/// index replaces the earlier one, and an unknown type is dropped without a log.
	/// </summary>
	private void AddMissionToRegionData(Mission m)
	{
		if ((m.region >= 1 && m.region <= MAX_REGIONS) || TTUtils.Contains(SPECIAL_REGIONS, m.region) )
		{
			RegionData rd = RegionDataHash[m.region];
			if (rd != null)
			{
				switch (m.type)
				{
				case "ftue":
					rd.FTUERaces[m.idx] = m;
					break;
				case "circuit":
					rd.CircuitRaces[m.idx] = m;
					break;
				case "major":
					m.lockedreqs = true;
					rd.MajorRaces[m.idx] = m;
					break;
				case "onlinestakes":
					rd.OnlineStakesRaces[m.idx] = m;
					break;
				case "championship":
					m.lockedreqs = true;
					rd.ChampionshipRaces[m.idx] = m;
					break;
				case "training":
					rd.TrainingRaces[m.idx] = m;
					break;
				case "seasonal":
					rd.SeasonalRaces[m.idx] = m;
					break;
				default:
					break;
				}
			}
			else
				Logger.Error("Oh no, region data failure for " + m.region);
		}
		else
			Logger.Error("ERROR - MISSION HAS INVALID REGION. --- " + m.idx);
	}




	/// <summary>
	/// Despite its name, idx here picks a region, not a race; zero or below means the current
	/// region. Example: 5 majors and curIdxMajor 6 gives true; ftue, training and onlinestakes
	/// always give false.
	/// </summary>
	public bool IsEventTypeComplete(string raceType, int idx = -1)
	{
		bool complete = false;
		RegionData rd = RegionDataHash[CUR_REGION];
		if(idx > 0)
			rd = RegionDataHash[idx];
		
		if (rd != null)
		{
			switch (raceType)
			{
			case "circuit":
				if (rd.curIdxCircuit > rd.CircuitRaces.Count)
					complete = true;
				break;
			case "major":
				if (rd.curIdxMajor > rd.MajorRaces.Count)
					complete = true;
				break;
			case "championship":
				if (rd.curIdxChampionship > rd.ChampionshipRaces.Count)
					complete = true;
				break;
			case "seasonal":
				if (rd.curIdxSeasonal > rd.SeasonalRaces.Count)
					complete = true;
				break;
			default:
				break;
			}
		}
		return complete;
	}
	
	/// <summary>
	/// True while the index sits on the final race, i.e. equal to the count; once that race is done
	/// the index passes the count and this returns false.
	/// </summary>
	public bool IsLastEvent(string raceType, int idx = -1)
	{
		bool complete = false;
		RegionData rd = RegionDataHash[CUR_REGION];
		if(idx > 0)
			rd = RegionDataHash[idx];
		if (rd != null)
		{
			switch (raceType)
			{
			case "circuit":
				if (rd.curIdxCircuit == rd.CircuitRaces.Count)
					complete = true;
				break;
			case "major":
				if (rd.curIdxMajor == rd.MajorRaces.Count)
					complete = true;
				break;
			case "championship":
				if (rd.curIdxChampionship == rd.ChampionshipRaces.Count)
					complete = true;
				break;
			case "seasonal":
				if (rd.curIdxSeasonal == rd.SeasonalRaces.Count)
					complete = true;
				break;
			default:
				break;
			}
		}
		return complete;
	}
	
	
	/// <summary>
	/// Locked regions show the LOCKED text before any type is checked. For onlinestakes the result
	/// is the empty string on both paths.
	/// </summary>
	public string GetFriendlyCountStringForMissionProgress(string raceType, int idx = -1)
	{
		string count = string.Empty;
		RegionData rd = RegionDataHash[CUR_REGION];
		if(idx > 0)
			rd = RegionDataHash[idx];
		
		if (rd != null)
		{
            if (rd.isLocked)
            {
                count = iLoc.T( "LOCKED" );
            }
            else
            {
                switch (raceType)
                {
                case "circuit":
                    if (rd.curIdxCircuit > rd.CircuitRaces.Count)
                        count = iLoc.T( "COMPLETE" );
                    else
                        count = rd.curIdxCircuit + "/" + rd.CircuitRaces.Count;
                    break;
                case "major":
                    if (rd.curIdxMajor > rd.MajorRaces.Count)
                        count = iLoc.T( "COMPLETE" );
                    else
                        count = rd.curIdxMajor + "/" + rd.MajorRaces.Count;
                    break;
                case "onlinestakes":
                    if (rd.curIdxOnlineStakes > rd.OnlineStakesRaces.Count)
                        count = "";
                    break;
                case "championship":
                    // Passes -1 rather than idx when idx is not positive, so the unlock check
                    // falls back to the current region just like rd above.
                    if( !IsChampionshipUnlockedInRegion( idx > 0 ? idx : -1 ) )
                        count = iLoc.T( "LOCKED" );
                    else if( rd.curIdxChampionship > rd.ChampionshipRaces.Count )
                        count = iLoc.T( "COMPLETE" );
                    else
                        count = rd.curIdxChampionship + "/" + rd.ChampionshipRaces.Count;
                    break;
                case "seasonal":
                    if (rd.curIdxSeasonal > rd.SeasonalRaces.Count)
                        count = iLoc.T( "COMPLETE" );
                    else
                    {
                        // Shows seasonal progress within a block of 25; e.g. index 30 shows 5/25,
                        // 60 shows 10/25, and 25 still shows 25/25.
                        int finalIdx = rd.curIdxSeasonal;
                        if (rd.curIdxSeasonal > 50)
                        {
                            finalIdx = rd.curIdxSeasonal - 50;
                        }
                        else if(rd.curIdxSeasonal > 25)
                        {
                            finalIdx = rd.curIdxSeasonal - 25;
                        }
                        count = finalIdx + "/" + 25;
                    }
                    break;
                default:
                    break;
                }
            }
        }
		return count;
	}
	
	
	/// <summary>
	/// Each GetCur*Mission method returns the mission at that type's progress index, or null once
	/// the index passes the count, which is how callers see a finished type.
	/// </summary>
	public Mission GetCurFTUEMission()
	{
		Mission m = null;
		
		if (RegionDataHash[CUR_REGION] != null)
		{
			RegionData rd = RegionDataHash[CUR_REGION];
			if (rd != null && rd.FTUERaces.Count >= rd.curIdxFTUE)
				m = rd.FTUERaces[rd.curIdxFTUE];
		}
		return m;
	}

	/// <summary>
	/// Only negative idx means the current region; 0 is looked up as a region key.
	/// </summary>
	public Mission GetCurAmateurMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;

		Mission m = null;	
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.CircuitRaces.Count >= rd.curIdxCircuit)
				m = rd.CircuitRaces[rd.curIdxCircuit];
		}
		return m;
	}
	
	public Mission GetCurMajorMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;

		Mission m = null;		
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.MajorRaces.Count >= rd.curIdxMajor)
				m = rd.MajorRaces[rd.curIdxMajor];
		}
		return m;
	}

    /// <summary>
    /// Falls back to 1, not the real index, once every major is done; e.g. 5 majors and curIdxMajor
    /// 6 returns 1.
    /// </summary>
    public int GetCurrentMajorMissionIndex(int idx = -1)
    {
        int majorIdx = 1;
        int tIdx = idx;
        if(idx < 0)
            tIdx = CUR_REGION;
        
        if (RegionDataHash[tIdx] != null)
        {
            RegionData rd = RegionDataHash[tIdx];
            if (rd != null && rd.MajorRaces.Count >= rd.curIdxMajor)
                majorIdx = rd.curIdxMajor;
        }
        return majorIdx;
    }

	/// <summary>
	/// Reads the online stakes table and its index, not TrainingRaces.
	/// </summary>
	public Mission GetCurTrainingMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;

		Mission m = null;		
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.OnlineStakesRaces.Count >= rd.curIdxOnlineStakes)
				m = rd.OnlineStakesRaces[rd.curIdxOnlineStakes];
		}
		return m;
	}

	/// <summary>
	/// Always returns the first training race, as training progress is never advanced by
	/// CompleteMission.
	/// </summary>
	public Mission GetCurSeasonalTrainingMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;
		
		Mission m = null;		
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.TrainingRaces.Count >= 1)
				m = rd.TrainingRaces[1];
		}
		return m;
	}
	
	public Mission GetCurChampionshipMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;

		Mission m = null;		
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.ChampionshipRaces.Count >= rd.curIdxChampionship)
				m = rd.ChampionshipRaces[rd.curIdxChampionship];
		}
		return m;
	}

	public Mission GetCurSeasonalMission(int idx = -1)
	{
		int tIdx = idx;
		if(idx < 0)
			tIdx = CUR_REGION;
		
		Mission m = null;		
		if (RegionDataHash[tIdx] != null)
		{
			RegionData rd = RegionDataHash[tIdx];
			if (rd != null && rd.SeasonalRaces.Count >= rd.curIdxSeasonal)
				m = rd.SeasonalRaces[rd.curIdxSeasonal];
		}
		return m;
	}



	/// <summary>
	/// Looks the mission up directly with no range or null checks; "ftue" and unknown types return
	/// null.
	/// </summary>
	public Mission GetDebugMission(int region, int missionIdx, string type)
	{
		RegionData rd = RegionDataHash[region];
		if (type == "circuit")
		{
			return rd.CircuitRaces[missionIdx];
		}
		else if (type == "major")
		{
			return rd.MajorRaces[missionIdx];
		}
		else if (type == "onlinestakes")
		{
			return rd.OnlineStakesRaces[missionIdx];
		}
		else if (type == "championship")
		{
			return rd.ChampionshipRaces[missionIdx];
		}
		else if (type == "training")
		{
			return rd.TrainingRaces[missionIdx];
		}
		else if (type == "seasonal")
		{
			return rd.SeasonalRaces[missionIdx];
		}
		return null;
	}




	/// <summary>
	/// Stops at MAX_REGIONS, so stepping never reaches a special region, yet data is still marked
	/// dirty when no change happens.
	/// </summary>
	public void NextRegion()
	{
		if (CUR_REGION < MAX_REGIONS)
			ChangeCurRegion(CUR_REGION + 1);

         PhotoFinish.Storage.PersistentData.SetDirty( true );
	}
	
	/// <summary>
	/// Stops at region 1 and leaves the dirty flag as ChangeCurRegion sets it.
	/// </summary>
	public void PrevRegion()
	{
		if (CUR_REGION > 1)
			ChangeCurRegion(CUR_REGION - 1);
	}


	/// <summary>
	/// Unknown types, or a null entry, return 1, the first race.
	/// </summary>
	public int GetCurRaceTypeIndexForRegion(string type, int region)
	{
		RegionData rd = RegionDataHash[region];
		int raceIdx = 1;
		if (rd != null)
		{
			switch (type)
			{
			case "ftue":
				raceIdx = rd.curIdxFTUE;
				break;
			case "circuit":
				raceIdx = rd.curIdxCircuit;
				break;
			case "major":
				raceIdx = rd.curIdxMajor;
				break;
			case "onlinestakes":
				raceIdx = rd.curIdxOnlineStakes;
				break;
			case "championship":
				raceIdx = rd.curIdxChampionship;
				break;
			case "training":
				raceIdx = rd.curIdxTraining;
				break;
			case "seasonal":
				raceIdx = rd.curIdxSeasonal;
				break;
			default:
				break;
			}
		}
		return raceIdx;
	}

	/// <summary>
	/// Unknown types change nothing, but the save is still marked dirty.
	/// </summary>
	public void SetCurRaceTypeIndexForRegion(string type, int region, int index)
	{
		RegionData rd = RegionDataHash[region];
		if (rd != null)
		{
			switch (type)
			{
			case "ftue":
				rd.curIdxFTUE = index;
				break;
			case "circuit":
				rd.curIdxCircuit = index;
				break;
			case "major":
				rd.curIdxMajor = index;
				break;
			case "onlinestakes":
				rd.curIdxOnlineStakes = index;
				break;
			case "championship":
				rd.curIdxChampionship = index;
				break;
			case "training":
				rd.curIdxTraining = index;
				break;
			case "seasonal":
				rd.curIdxSeasonal = index;
				break;
			default:
				break;
			}
		}

        PhotoFinish.Storage.PersistentData.SetDirty( true );
	}

	/// <summary>
	/// Advances the progress index for the mission's own region and type, not the current region.
	/// </summary>
	public void CompleteMission(Mission m)
	{
		RegionData rd = RegionDataHash[m.region];
		switch (m.type)
		{
		case "ftue":
			rd.curIdxFTUE++;
			break;
		case "circuit":
			rd.curIdxCircuit++;
			break;
		case "major":
			// Requested again on every major win, not only the first.
			AchievementManager.Instance.SetAchievementComplete("ach_firstmajor");
			rd.curIdxMajor++;
			break;
		case "onlinestakes":
			rd.curIdxOnlineStakes++;
			// Wraps back to 1 once past the count, after the last online stakes race, index Count.
			if (rd.curIdxOnlineStakes > rd.OnlineStakesRaces.Count)
				rd.curIdxOnlineStakes = 1;
			break;
		case "championship":
			rd.curIdxChampionship++;
			break;
		case "training":
			// Training has no progress index to advance; completing one only logs.
			Logger.Info("Training race complete!", "cyan");
			break;
		case "seasonal":			
			// Award checks see the index of the race just finished, before it is advanced.
			TimedSeasonManager.CheckCompletedRaceIndexForAwards(rd.curIdxSeasonal);
			rd.curIdxSeasonal++;
			break;
		default:
			break;
		}

        PhotoFinish.Storage.PersistentData.SetDirty( true );
	}


	/// <summary>
	/// Ids with no entry, such as 0, count as locked.
	/// </summary>
	public bool GetIsRegionLocked(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		bool isLocked = true;
		if (RegionDataHash.ContainsKey(regionIdx))
		{
			RegionData rd = RegionDataHash[regionIdx];
            isLocked = rd.isLocked;
		}
		return isLocked;
	}

	public void SetRegionLockStatus(int regionIdx, bool locked)
	{
		RegionData rd = RegionDataHash[regionIdx];
		rd.isLocked = locked;

         PhotoFinish.Storage.PersistentData.SetDirty( true );
	}


	/// <summary>
	/// A region is defeated once every major race is done, whatever the circuit or championship
	/// state.
	/// </summary>
	public bool IsRegionDefeated(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		RegionData rd = RegionDataHash[regionIdx];
		
		bool isComplete = false;
		if (rd != null)
		{
			if (rd.curIdxMajor > rd.MajorRaces.Count)
				isComplete = true;
		}
		else
		{
			TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Error, "region_data_manager", "Checking IsRegionDefeated() on regionIdx " + regionIdx);	
		}
		
		return isComplete;
	}

	/// <summary>
	/// Needs both the circuit and the major tables finished; e.g. 5 majors done but circuit at 3 of
	/// 8 gives false.
	/// </summary>
	public bool DidCompleteCircuitAndPremierInRegion(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		RegionData rd = RegionDataHash[regionIdx];

		bool didCompleteBoth = false;

		if (rd != null)
		{
			if (rd.curIdxMajor > rd.MajorRaces.Count && rd.curIdxCircuit > rd.CircuitRaces.Count)
			{
				didCompleteBoth = true;
			}
		}
		else
		{
			TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Error, "region_data_manager", "Checking DidCompleteCircuitAndPremierInRegion() on regionIdx " + regionIdx);
		}

		return didCompleteBoth;
	}

    /// <summary>
    /// Unlocks after four majors are won (index 5 or more), regardless of how many majors the
    /// region has.
    /// </summary>
    public bool IsChampionshipUnlockedInRegion( int regionIdx = -1 )
    {
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		RegionData rd = RegionDataHash[regionIdx];
		
		bool isUnlocked = false;
		if (rd != null)
		{
			if (rd.curIdxMajor > 4)
				isUnlocked = true;
		}
		else
		{
			TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Error, "region_data_manager", "Checking IsChampionshipUnlockedInRegion() on regionIdx " + regionIdx);	
		}
		
		return isUnlocked;
	}

	public bool DidCompleteChampionshipInRegion(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		RegionData rd = RegionDataHash[regionIdx];
		
		bool isComplete = false;
		if (rd != null)
		{
			if (rd.curIdxChampionship > rd.ChampionshipRaces.Count)
				isComplete = true;
		}
		else
		{
			TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Error, "region_data_manager", "Checking DidCompleteChampionshipInRegion() on regionIdx " + regionIdx);	
		}
		
		return isComplete;
	}

	/// <summary>
	/// Checks the region before regionIdx, clamped into 1 to MAX_REGIONS; region 1 checks itself,
	/// and special region 101 checks region 10.
	/// </summary>
	public bool IsPreviousRegionDefeated(int regionIdx, out string message)
	{
		message = string.Empty;
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		regionIdx--;
		if (regionIdx < 1)
			regionIdx = 1;

		if (regionIdx > MAX_REGIONS)
			regionIdx = MAX_REGIONS;

		RegionData rd = RegionDataHash[regionIdx];
		
		bool isComplete = false;
		if (rd != null)
		{
			if (rd.curIdxMajor > rd.MajorRaces.Count)
				isComplete = true;
		}
		else
		{
			TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Error, "region_data_manager", "Checking IsPreviousRegionDefeated() on regionIdx " + regionIdx);	
		}

		// The count of wins is the progress index minus one; e.g. index 3 of 5 majors reads "Tier
		// 1 premier races won: 2/5" for region 2.
		message = "Tier " + regionIdx + " premier races won: " + (rd.curIdxMajor - 1) + "/" + rd.MajorRaces.Count;

		return isComplete;
	}


	/// <summary>
	/// Each popup flag pair has a getter and a setter that only ever sets the flag to true and
	/// marks data dirty.
	/// </summary>
	public bool HasSeenRegionDefeatedPopup(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		return RegionDataHash[regionIdx].sawDefeatedPopup;
	}
	public void SetHasSeenRegionDefeatedPopup(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		RegionDataHash[regionIdx].sawDefeatedPopup = true;

         PhotoFinish.Storage.PersistentData.SetDirty( true );
	}


	public bool HasSeenChampionshipUnlockedPopup(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;
		
		return RegionDataHash[regionIdx].sawChampionshipUnlockedPopup;
	}
	public void SetHasSeenChampionshipUnlockedPopup(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		RegionDataHash[regionIdx].sawChampionshipUnlockedPopup = true;

         PhotoFinish.Storage.PersistentData.SetDirty( true );
	}


	public bool HasSeenBreedingPopupInRegion(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		RegionData rd = RegionDataHash[regionIdx];
		return rd.sawBreedingPopup;
	}
	public void SetHasSeenRegionBreedingPopup(int regionIdx = -1)
	{
		if (regionIdx < 0)
			regionIdx = CUR_REGION;

		RegionDataHash[regionIdx].sawBreedingPopup = true;

         PhotoFinish.Storage.PersistentData.SetDirty( true );
	}


	/// <summary>
	/// Reads region 1 directly, ignoring the current region.
	/// </summary>
	public Mission GetRegionOneMajorRaceFromIndex(int idx)
	{
		Mission m = null;
		if (RegionDataHash[1] != null)
		{
			RegionData rd = RegionDataHash[1];
			if (rd != null)
				m = rd.MajorRaces[idx];
		}
		return m; 
	}

	/// <summary>
	/// Gives the highest unlocked regular region, ignoring gaps; e.g. 1, 2 and 4 unlocked gives 4,
	/// none gives 0, and special regions are never counted.
	/// </summary>
	public int GetMaxRegionUnlocked()
	{
		int max = 0;
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			if (!RegionDataHash[i].isLocked)
				max = i;
		}
		return max;
	}

	public RegionData GetRegionDataForTier(int tier)
	{
		RegionData rd = null;
		if (RegionDataHash.ContainsKey(tier))
		{
			rd = RegionDataHash[tier];
		}
		return rd;
	}
	
	/// <summary>
	/// Regular tiers come first in ascending order, then the special regions in array order.
	/// </summary>
	public List<int> AllAvailableTiers()
	{
		var availableTiers = new List<int>();
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			availableTiers.Add(i);
		}
		foreach (int region in SPECIAL_REGIONS) {
			availableTiers.Add(region);
		}
		return availableTiers;
	}
	
	/// <summary>
	/// Maps a zero-based position to a tier id in the same order as AllAvailableTiers; with ten
	/// regions, 0 maps to 1, 9 to 10 and 10 to 101.
	/// </summary>
	public Dictionary<int,int> TierDictionary()
	{
		int j = 0;
		int i = 1;
		
		Dictionary<int,int> tiers = new Dictionary<int, int>();
		i = 1;
		for (; i <= MAX_REGIONS; i++)
		{
			tiers.Add(j, i);
			j++;
		}
		
		foreach (int region in SPECIAL_REGIONS) {
			tiers.Add(j, region);
			j++;
		}
		
		return tiers;
	}
}
