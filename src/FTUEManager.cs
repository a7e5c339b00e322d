using UnityEngine;
using PhotoFinish.Storage;

/// <summary>
/// The first-time user experience: the tutorial races of tier 1, and what the game holds back or eases
/// until they are won.
/// </summary>
public class FTUEManager : MonoBehaviour
{
	public static FTUEManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public bool IsFtueDone()
	{
		RegionData rd = RegionDataManager.Instance.GetRegionDataForTier(1);
		return rd.curIdxFTUE > rd.FTUERaces.Count;
	}

	/// <summary>
	/// The free coat picker is for the first-time setup; afterwards coats come from premium skins.
	/// </summary>
	public bool IsHorseEditingAllowed()
	{
		return !IsFtueDone();
	}

	public bool IsWhipButtonActive()
	{
		return IsFtueDone();
	}

	public bool HasLearnedWhipMechanic()
	{
		return UserDataManager.Instance.userData.learnedWhipMechanic;
	}

	public void SetHasLearnedWhipMechanic()
	{
		UserDataManager.Instance.userData.learnedWhipMechanic = true;
		PersistentData.SetDirty();
	}

	/// <summary>
	/// Seconds the boost cursor takes to sweep its bar: 1.2 in tier 1 down to 0.6 in the top tier.
	/// </summary>
	public float GetWhipTimerPerRegion()
	{
		RegionDataManager regions = RegionDataManager.Instance;
		return Mathf.Lerp(1.2f, 0.6f, (regions.CUR_REGION - 1f) / (regions.MAX_REGIONS - 1f));
	}

	public float GetDynamicDifficultyFudge()
	{
		return UserDataManager.Instance.userData.dynamicDifficultyFudge;
	}

	/// <summary>
	/// The most a CPU horse's speed or acceleration may be drawn above its base. Tutorial races give the
	/// CPU horses no edge; otherwise the dynamic difficulty fudge takes off the top.
	/// </summary>
	public float CpuHorseMaxAttrib(Mission mission)
	{
		if (mission.type == "ftue")
		{
			return 0f;
		}
		return 20f - GetDynamicDifficultyFudge();
	}
}
