using UnityEngine;

public class GoldenTackNotifComponent : MonoBehaviour
{
	public enum ScreenLocation
	{
		NotifLocationMainMenu,
		NotifLocationMyStable,
		NotifLocationHorseAppearance
	}

	public ScreenLocation NotifLocation;
	public GameObject NotifIcon;

	private void Awake()
	{
		// if they have visited once, never show the notifcation icon again
		if (PlayerPrefs.HasKey(NotifLocation.ToString()))
		{
			NotifIcon.SetActive(false);
		}
		else if (AwardItemManager.IsAnyAwardItemOutOfUseCounts())
		{
			// record that they have gone here for notifications
			PlayerPrefs.SetInt(NotifLocation.ToString(), 1);
			NotifIcon.SetActive(true);
		}
		else
		{
			NotifIcon.SetActive(false);
		}
	}
}
