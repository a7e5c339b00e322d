using UnityEngine;

/// <summary>
/// The player's Facebook session. There is no Facebook sign-in service here, so the player is
/// never logged in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public class Friend
	{
		public string Name;
	}

	public static FacebookManager Instance;
	public static string CachedFacebookId;

	void Awake()
	{
		Instance = this;
	}

	public bool IsLoggedIn()
	{
		return false;
	}

	public void LogLowPremiumBalance(int premium)
	{
	}
}
