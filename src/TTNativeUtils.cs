using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The native side's local notifications and share sheet. There is no native side here, so it keeps
/// what it is given: the pending notifications by id, and each share. Ids stay unique across runs
/// through PlayerPrefKeys.UniqueLocalNotifId.
/// </summary>
public class TTNativeUtils : MonoBehaviour
{
	public static TTNativeUtils Instance;

	public readonly Dictionary<int, (string title, string message, int delaySeconds)> ScheduledNotifications = new Dictionary<int, (string, string, int)>();
	public readonly List<(string text, Texture2D image)> SharedMedia = new List<(string, Texture2D)>();

	void Awake()
	{
		Instance = this;
	}

	public int ScheduleLocalNotification(string title, string message, int delaySeconds)
	{
		int id = PlayerPrefs.GetInt(PlayerPrefKeys.UniqueLocalNotifId, 0) + 1;
		PlayerPrefs.SetInt(PlayerPrefKeys.UniqueLocalNotifId, id);
		ScheduledNotifications[id] = (title, message, delaySeconds);
		return id;
	}

	public void KillNotificationById(int id)
	{
		ScheduledNotifications.Remove(id);
	}

	public void CancelAllLocalNotifications()
	{
		ScheduledNotifications.Clear();
	}

	public void ShareMedia(string text, Texture2D image)
	{
		SharedMedia.Add((text, image));
	}
}
