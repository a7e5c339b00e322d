using UnityEngine;

/// <summary>
/// The player's achievements ("ach_firstbreed", ...); a completed one is kept in PlayerPrefs.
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
