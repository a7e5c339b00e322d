using UnityEngine;

/// <summary>
/// The player's achievements ("ach_firstbreed", ...). There is no achievements service here, so a
/// completed one is only noted in PlayerPrefs.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void SetAchievementComplete(string achievementId)
	{
		PlayerPrefs.SetInt("achievement." + achievementId, 1);
	}
}
