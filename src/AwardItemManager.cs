using System;

/// <summary>
/// The golden tack: award items earned in the race season, kept in the user's unlocked and equipped
/// lists. An item works while it is equipped and has uses left; each race uses one, a refill
/// restores MAX_USE_COUNT.
/// </summary>
public static class AwardItemManager
{
	public const int MAX_USE_COUNT = 25;

	private static User UserData
	{
		get { return UserDataManager.Instance.userData; }
	}

	/// <summary>
	/// A newly earned item comes with a full set of uses.
	/// </summary>
	public static void UnlockAwardItem(AwardItem item)
	{
		if (!IsAwardItemUnlocked(item))
		{
			UserData.unlockedAwardItems.Add(item.ToString());
			UserData.UpdateAwardItemUseCount(item.ToString(), MAX_USE_COUNT - UserData.GetUseCountsForAwardItem(item.ToString()));
		}
	}

	public static bool IsAwardItemUnlocked(AwardItem item)
	{
		return UserData.unlockedAwardItems.Contains(item.ToString());
	}

	public static void EquipAwardItem(AwardItem item)
	{
		if (!UserData.equippedAwardItems.Contains(item.ToString()))
		{
			UserData.equippedAwardItems.Add(item.ToString());
		}
	}

	public static void UnequipAwardItem(AwardItem item)
	{
		UserData.equippedAwardItems.Remove(item.ToString());
	}

	public static bool IsAwardItemEquipped(AwardItem item)
	{
		return UserData.equippedAwardItems.Contains(item.ToString()) && UserData.GetUseCountsForAwardItem(item.ToString()) > 0;
	}

	/// <summary>
	/// Adds amount (negative to spend) to the use count of every item that is working.
	/// </summary>
	public static void DeductUseCountsForEquippedAwardItems(int amount)
	{
		foreach (AwardItem item in Enum.GetValues(typeof(AwardItem)))
		{
			if (IsAwardItemEquipped(item))
			{
				UserData.UpdateAwardItemUseCount(item.ToString(), amount);
			}
		}
	}

	public static bool IsAnyAwardItemOutOfUseCounts()
	{
		foreach (AwardItem item in Enum.GetValues(typeof(AwardItem)))
		{
			if (IsAwardItemUnlocked(item) && UserData.GetUseCountsForAwardItem(item.ToString()) <= 0)
			{
				return true;
			}
		}

		return false;
	}
}
