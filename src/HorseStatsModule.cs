using UnityEngine;

public class HorseStatsModule : MonoBehaviour
{	
	public HorseAppearanceIcon HorseIcon;
	public ReqIconScript SpeedBox;
	public ReqIconScript AccelerationBox;
	public ReqIconScript StaminaBox;
	public ReqIconScript FinishBox;
	
	void Start () 
	{
	
	}

	public void SetData(Horse horse, int region, Mission activeMission)
	{
		// Set the icon
		SetHorseIcon(horse, region);
	}

	private void SetHorseIcon(Horse horse, int region)
	{
		if(HorseIcon == null)
		{
			return;
		}

		// if the viewed region is locked always show the mystery horse
		bool isRegionLocked = RegionDataManager.Instance.GetIsRegionLocked(RegionDataManager.Instance.CUR_VIEWING_REGION);

		// Only adult horses in unlocked regions show their real look; anything else shows the
		// locked icon.
		if(!isRegionLocked && horse.lifeStage == Horse.LifeStage.ADULT)
		{
			HorseIcon.SetHorseIcon(horse);
		}
		else
		{
			HorseIcon.SetLockedHorse();
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
