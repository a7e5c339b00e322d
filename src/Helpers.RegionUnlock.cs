public partial class Helpers
{
	/// <summary>
	/// Unlocks every locked tier whose horse has grown up.
	/// </summary>
	public static void CheckForRegionUnlock()
	{
		for (int tier = 1; tier <= RegionDataManager.Instance.MAX_REGIONS; tier++)
		{
			Horse horse = UserHorseManager.GetHorseByTier(tier);
			if (RegionDataManager.Instance.GetIsRegionLocked(tier) && horse != null && horse.lifeStage == Horse.LifeStage.ADULT)
				RegionDataManager.Instance.SetRegionLockStatus(tier, false);
		}
	}
}
