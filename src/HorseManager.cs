/*
 * Sets up the six race horses and ranks them at the finish. SetupHorseControllers gives
 * controllers 0–4 generated CPU horses, whose attributes come from the player's horse for the
 * current region, and gives controller 5 the player's horse, each on a shuffled gate from 1 to 6.
 * The race methods pass one command to every controller. FinalizeRaceResults stores the winner,
 * measures each lane's horse from the finish line, sorts the others by that distance and turns it
 * into a time through CalculateFinishTimeFromDistance, which reads _winningHorse and so needs the
 * winner stored first.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseManager : MonoBehaviour
{
	public static HorseManager Instance;

	public HorseController[] HorseControllers;
	
	Horse _winningHorse;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SetupHorseControllers();
	}

	void Update()
	{
	}

	public void SetupHorseControllers()
	{
		string[] textures = null;
		
		if (HorseTextureManager.Instance != null)
		{
			// The shirt set depends on the mission type: championship, onlinestakes or any other
			// type. textures stays null when HorseTextureManager has no instance, and the CPU
			// horses then get no jockeycolor assigned.
			if (UserDataManager.Instance._activeMission.type == "championship")
			{
				textures = HorseTextureManager.Instance.GetChampionshipShirtsForCPUHorses();
			}
			else if (UserDataManager.Instance._activeMission.type == "onlinestakes")
			{
				textures = HorseTextureManager.Instance.GetShirtsForFakeOnlineHorses();
			}
			else
			{
				textures = HorseTextureManager.Instance.GetShirtsForCPUHorses();
			}
		}
		
		int[] gateNumbers = new int[6] {1, 2, 3, 4, 5, 6};
		int[] shuffledGates = Helpers.instance.ShuffleArray(gateNumbers);
		// Random.Range with ints excludes 15, so the roll is 0–14 and only 0–4 match a CPU horse.
		// Once FTUEManager reports it is done, one CPU horse gets forceBeat in 5 of 15 races,
		// about a third.
		int forcedBeatIdx = UnityEngine.Random.Range(0, 15);
		Logger.Info("RANDOM ROLL: " + forcedBeatIdx, "cyan");

		Horse[] cpuHorses = GenerateCPUHorses(textures);

		// Five CPU horses; HorseControllers needs at least six entries because index 5 is the
		// player's.
		for (int i = 0; i < 5; i++)
		{
			var horseController = HorseControllers[i];
			Horse horse = cpuHorses[i];
			horse = UpdateAttribsForCpuHorse(horse, i);
			horse.number = shuffledGates[i];
			
			bool forceBeat = false;
			if (i == forcedBeatIdx && FTUEManager.Instance.IsFtueDone())
			{
				forceBeat = true;
			}
			
			horseController.SetupHorse(horse, shuffledGates[i], false, forceBeat);
			// Read back after SetupHorse, so horsecolor records the texture the controller's
			// TextureHelper ended up with.
			horse.horsecolor = horseController.TextureHelper.GetHorseTextureName();
			Logger.Info("["+horse.number+"] " + horse.name + "\t" + horse.attr1.ToString("###.000") + "\t" + horse.attr2.ToString("###.000") + "\tfudge: " + FTUEManager.Instance.GetDynamicDifficultyFudge(), "lightblue");
        }

		// Fallback horse, used only when UserDataManager has no instance.
		Horse userHorse = new Horse(1);
		if (UserDataManager.Instance != null)
		{
			userHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_REGION);
		}
		
		userHorse.number = shuffledGates[5];
		
		HorseControllers[5].SetupHorse(userHorse, shuffledGates[5], true);
		Logger.Info("* [" + userHorse.number + "] " + userHorse.name + "\t" + userHorse.attr1.ToString("###.000") + "\t" + userHorse.attr2.ToString("###.000") + "\tfudge: " + FTUEManager.Instance.GetDynamicDifficultyFudge(), "lightblue");
    }

	Horse UpdateAttribsForCpuHorse(Horse horse, int horseIdx)
	{
		UserDataManager dataMgr = UserDataManager.Instance;
		
		if (dataMgr != null)
		{
			Horse userHorse = UserHorseManager.GetHorseByTier(RegionDataManager.Instance.CUR_REGION);
			// Without a player horse for the region, the CPU horse keeps its generated attributes.
			if (userHorse == null)
			{
				Logger.Error("Oh No, no user horse in region " + RegionDataManager.Instance.CUR_REGION);
				return horse;
			}
			
			Mission mission = dataMgr._activeMission;
			// Full-length races copy the player's five attributes exactly and return early.
			if (mission.length == RaceType.RaceLength.FULL)
			{
				horse.attr1 = userHorse.attr1;
				horse.attr2 = userHorse.attr2;
				horse.attr3 = userHorse.attr3;
				horse.attr4 = userHorse.attr4;
				horse.attr5 = userHorse.attr5;

				return horse;
			}
			else if (mission.type == "onlinestakes")
			{
				//STAKES / ONLINE RACING
				
				//pct base
				float attr1Base = (TTRuntime.Instance.Variables.stakesCpuBaseAttr1 / 100.0f);
				float attr2Base = (TTRuntime.Instance.Variables.stakesCpuBaseAttr2 / 100.0f);
				float attr3Base = (TTRuntime.Instance.Variables.stakesCpuBaseAttr3 / 100.0f);
				float attr4Base = (TTRuntime.Instance.Variables.stakesCpuBaseAttr4 / 100.0f);
				
				// The stakes bases are percentages from the TTRuntime variables, divided by 100
				// into fractions; attr5 is copied unchanged.
				horse.attr1 = GenerateAttributeForOnlineHorse(userHorse.attr1, attr1Base, "attr1");
				horse.attr2 = GenerateAttributeForOnlineHorse(userHorse.attr2, attr2Base, "attr2");
				horse.attr3 = GenerateAttributeForOnlineHorse(userHorse.attr3, attr3Base, "attr3");
				horse.attr4 = GenerateAttributeForOnlineHorse(userHorse.attr4, attr4Base, "attr4");
				horse.attr5 = userHorse.attr5;
			}
			else
			{
				//ADVENTURE
				
				#region attr 1
				
				if (mission.req_attr1 > userHorse.attr1)
				{
					// When the player is below the mission requirement, the CPU value is the
					// player's plus −5% to +40%; for example, a player value of 100 gives 95–140.
					horse.attr1 = userHorse.attr1 + UnityEngine.Random.Range(-0.05f * userHorse.attr1, 0.4f * userHorse.attr1);
				}
				else
				{
					if (userHorse.breed == "standard") //standard breeds can go random widely for increased chancees
					{
						horse.attr1 = userHorse.attr1 + UnityEngine.Random.Range(-20f, FTUEManager.Instance.CpuHorseMaxAttrib(mission));
					}
					else
					{
						float probabilityOfMiss = UnityEngine.Random.Range(0.25f, 1f);
						
						// Lerps from the requirement toward the player's value by 0.25–1. For
						// example, requirement 80, player 100 and t 0.5 give 90, before the −20 to
						// CpuHorseMaxAttrib spread is added.
						float newFormula = UnityEngine.Mathf.Lerp(mission.req_attr1, userHorse.attr1, probabilityOfMiss);
						Logger.Debug("mission is " + mission.req_attr1.ToString("N3") + ", horse is " + userHorse.attr1.ToString("N3") + ", new formula is " + newFormula.ToString("N3"));
						
						horse.attr1 = newFormula + UnityEngine.Random.Range(-20f, FTUEManager.Instance.CpuHorseMaxAttrib(mission));
					}
				}
				#endregion

				#region attr 2
				// Same scheme as attr1, except the two lower branches use −25 instead of −20.
				if (mission.req_attr2 > userHorse.attr2)
				{
					horse.attr2 = userHorse.attr2 + UnityEngine.Random.Range(-0.05f * userHorse.attr2, 0.4f * userHorse.attr2);
				}
				else //horse attr is higher than mission choice
				{
					if (userHorse.breed == "standard") //standard breeds can go random widely for increased chancees
					{
						horse.attr2 = userHorse.attr2 + UnityEngine.Random.Range(-25f, FTUEManager.Instance.CpuHorseMaxAttrib(mission));
					}
					else
					{
						float probabilityOfMiss = UnityEngine.Random.Range(0.25f, 1f);
						
						float newFormula = UnityEngine.Mathf.Lerp(mission.req_attr2, userHorse.attr2, probabilityOfMiss);
						Logger.Debug("mission is " + mission.req_attr2.ToString("N3") + ", horse is " + userHorse.attr2.ToString("N3") + ", new formula is " + newFormula.ToString("N3"));
						
						horse.attr2 = newFormula + UnityEngine.Random.Range(-25f, FTUEManager.Instance.CpuHorseMaxAttrib(mission));
					}
				}
				
				#endregion

				#region MISC
				
				// Float Random.Range includes both ends, so attr3 and attr4 land from 20 below to
				// 10 above the player's value, and attr5 within 5 either way.
				horse.attr3 = UnityEngine.Random.Range(userHorse.attr3 - 20, userHorse.attr3 + 10);
				horse.attr4 = UnityEngine.Random.Range(userHorse.attr4 - 20, userHorse.attr4 + 10);
				horse.attr5 = UnityEngine.Random.Range(userHorse.attr5 - 5, userHorse.attr5 + 5);
			}
			#endregion
		}
		
		return horse;
	}

	float GenerateAttributeForOnlineHorse(float userHorseAttribVal, float baseAttrPct, string attrName)
	{
		// The spread width is the player's value times the base fraction, for example 100 × 0.1 =
		// 10. pushAmount shifts the whole range and comes from MapRange of winStreak against
		// ±stakesBaseDifficultyMult onto ±2 × that width; with a pushAmount of 0 the result is
		// 90–110.
		float prePushVal = userHorseAttribVal * baseAttrPct;

		//use stakes dif mult
		float maxStakesAttrChange = TTRuntime.Instance.Variables.stakesBaseDifficultyMult;
		float pushAmount = TTUtils.MapRange(UserDataManager.Instance.userData.winStreak, -maxStakesAttrChange, maxStakesAttrChange, -prePushVal * 2, prePushVal * 2);

		float randomFudge = UnityEngine.Random.Range(-prePushVal + pushAmount, prePushVal + pushAmount);
		float retValue = userHorseAttribVal + randomFudge;
		Logger.Info(string.Format("Checking {0} ({1}) pushAmount={2} randFudge={3} retValue={4}", attrName, userHorseAttribVal, pushAmount, randomFudge, retValue), "lightblue");

		return retValue;
	}

	Horse[] GenerateCPUHorses(string[] textures)
	{
		Horse[] cpuHorses = new Horse[5];
		// Names and textures are indexed 0–4, so any non-null array here needs five entries.
		string[] allUniqueNames = HorseTypeManager.Instance.GetUniqueHorseNames(5);
		
		for (int i = 0; i < 5; i++)
		{
			cpuHorses[i] = new Horse(1);
			
			if (textures != null)
			{
				cpuHorses[i].jockeycolor = textures[i];
			}
			
			if (allUniqueNames != null)
			{
				cpuHorses[i].name = allUniqueNames[i];
			}
		}
		
		return cpuHorses;
	}
	
	public void StartHorsesWalkingToGate()
	{
		foreach (HorseController horseCtlr in HorseControllers)
		{
			horseCtlr.WalkToGate();
		}
	}

	public void StickHorsesInGate()
	{
		foreach (HorseController horseCtlr in HorseControllers)
		{
			horseCtlr.SnapIntoGate(false);
		}
	}
	
	public void SetAllHorsesIdle()
	{
		foreach (HorseController horseCtlr in HorseControllers)
		{
			horseCtlr.HorseIdle();
		}
	}

	public void SetAllHorsesRunning()
	{
		for (int i = 0; i < HorseControllers.Length; i++)
		{
			HorseControllers[i].HorseRun();
		}
	}

	public void SetAllHorsesDone()
	{
		foreach (HorseController hc in HorseControllers)
		{
			hc.HorseDone();
		}
	}

	public void PauseAllHorsePhysics()
	{
		foreach (HorseController horseCtlr in HorseControllers)
		{
			horseCtlr.PausePhysics();
		}
	}

	public void ResumeAllHorsePhysics()
	{
		foreach (HorseController horseCtlr in HorseControllers)
		{
			horseCtlr.ResumePhysics();
		}
	}

	public void FinalizeRaceResults(Horse winner)
	{
		winner.finishPos = 1;
		// Set to 0 first, so the winner still reads 0 if it is not found in any lane below.
		winner.finishDist = 0;
		winner.finishTime = GameplayHudScript.Instance.GetElapsedTime();

		_winningHorse = winner;
		
		var otherHorses = new List<Horse>();
		
		foreach (LaneData laneData in LaneManager.Instance.LaneDataList)
		{
			if (laneData.CurHorseInLane != null)
			{
				HorseController hc = laneData.CurHorseInLane.GetComponentInParent<HorseController>();
				if (hc != null)
				{
					Horse h = hc.GetHorse();
					
					if (h != null)
					{
						// A distance is stored on every lane horse, the winner included, so the
						// shift below can use the winner's own value.
						h.finishDist = laneData.GetDistanceToFinishFromCurHorse();
						if (h != winner)
						{
							otherHorses.Add(h);
						}
					}
				}
			}
		}
		// Distances count from the winner, who may be past the line in the step it crossed, so that no
		// horse that crossed in the same step gets a time before the winner's.
		foreach (Horse h in otherHorses) h.finishDist -= winner.finishDist;
		winner.finishDist = 0;

		// Sorts by ascending distance: the horse nearest the line takes second place, and places
		// count up from 2.
		otherHorses.Sort((x, y) => 
		{
			return x.finishDist.CompareTo(y.finishDist);
		});

		int place = 2;
		
		string output = "\n1\t [" + winner.number + "]" + winner.name + "\t\t" + UIUtils.GetRaceTimeString(winner.finishTime) + "\t" + winner.finishDist + "\n";
		foreach (Horse h in otherHorses)
		{
			h.finishPos = place;
			h.finishTime = CalculateFinishTimeFromDistance(h.finishDist);
			output += place + "\t [" + h.number + "]" + h.name + "\t\t" + UIUtils.GetRaceTimeString(h.finishTime) + "\t" + h.finishDist + "\n";
			place++;
		}
		
		Logger.Debug(output);
	}

	float CalculateFinishTimeFromDistance(float distance)
	{
		float lowBound = _winningHorse.finishTime;
		float highBound = _winningHorse.finishTime + 25f;
		// The winner's tier goes to MapRange with the ranges 1–10 and 700–1400 to give a distance.
		// That distance, with 0 and the 25-second window, turns a gap into a time between the
		// winner's time and 25 s after it.
		float maxDist = TTUtils.MapRange(_winningHorse.tier, 1, 10, 700, 1400);
		
		return TTUtils.MapRange(distance, 0, maxDist, lowBound, highBound);
	}
	
	public Horse GetWinningHorse()
	{
		return _winningHorse;
	}

	public HorseController GetUserHorseController()
	{
		// Falls back to the first controller when none is flagged as the player's.
		HorseController retVal = HorseControllers[0];
		foreach (HorseController hc in HorseControllers)
		{
			if (hc.IS_USER_HORSE)
			{
				retVal = hc;
				break;
			}
		}
		
		return retVal;
	}

	public void HideCPUHorses()
	{
		// Deactivates only the horse model objects of non-player controllers and skips any nulls.
		if (HorseControllers != null && HorseControllers.Length > 0)
		{
			foreach (HorseController hc in HorseControllers)
			{
				if (hc != null && !hc.IS_USER_HORSE)
				{
					if (hc.HorseTransform != null && hc.HorseTransform.gameObject != null)
					{
						hc.HorseTransform.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
