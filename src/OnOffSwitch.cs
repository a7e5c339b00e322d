using System;
using UnityEngine;

/// <summary>
/// A settings switch for the PlayerPrefs setting SettingKey (1 on, 0 off, on while unset): a tap flips
/// it, shows OnObject or OffObject, starts or stops the music or the sound effects for those settings
/// and raises OnSettingChanged with the key and the new value.
/// </summary>
public class OnOffSwitch : MonoBehaviour
{
	public static event Action<string, bool> OnSettingChanged;

	public string SettingKey;
	public GameObject OnObject;
	public GameObject OffObject;

	void Start()
	{
		ShowState(PlayerPrefs.GetInt(SettingKey, 1) == 1);
	}

	void OnClick()
	{
		bool isOn = PlayerPrefs.GetInt(SettingKey, 1) != 1;
		PlayerPrefs.SetInt(SettingKey, isOn ? 1 : 0);
		ShowState(isOn);

		if (AudioManager.instance != null)
		{
			if (SettingKey == PlayerPrefKeys.SettingMusic)
			{
				if (isOn)
					AudioManager.instance.PlayBackgroundMusic();
				else
					AudioManager.instance.StopBackgroundMusic();
			}
			else if (SettingKey == PlayerPrefKeys.SettingSFX && !isOn)
			{
				AudioManager.instance.StopAllSoundEffects();
			}
			AudioManager.instance.PlayButtonSound();
		}

		if (OnSettingChanged != null)
		{
			OnSettingChanged(SettingKey, isOn);
		}
	}

	private void ShowState(bool isOn)
	{
		OnObject.SetActive(isOn);
		OffObject.SetActive(!isOn);
	}
}
