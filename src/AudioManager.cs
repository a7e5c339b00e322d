/*
 * Each play method sends its clip to one of three sources: looping music on MusicSource, the
 * looping trot on TrotSource, and overlapping one-shots on SoundSource through PlaySound. The
 * music and sound settings are read from PlayerPrefs on every call, with a missing key counting as
 * on. A changed setting therefore applies to the next call and leaves sounds already playing
 * alone. Other scripts reach it through the static instance once Awake has run.
 */
using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects through its audio sources. Music plays while the music
/// setting is on, effects while the sound setting is on.
/// </summary>
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so a later-waking AudioManager replaces an earlier one.
	/// </summary>
	public static AudioManager instance;

	public AudioSource MusicSource;
	public AudioSource SoundSource;
	/// <summary>
	/// Has its own source because the trot loops through clip and loop, which PlaySound's one-shots
	/// on SoundSource would not give.
	/// </summary>
	public AudioSource TrotSource;

	public AudioClip BackgroundMusic;
	public AudioClip Trot;
	/// <summary>
	/// Ordered by count: element 0 plays for a count of 1.
	/// </summary>
	public AudioClip[] Crowns;
	public AudioClip BabyNeigh;
	public AudioClip BugleSound;
	public AudioClip ButtonSound;
	public AudioClip CountupSound;
	public AudioClip DingNeigh;
	public AudioClip EnergySpend;
	public AudioClip GallopSound;
	public AudioClip GateClose;
	public AudioClip GateOpenSound;
	public AudioClip HorseSnort;
	public AudioClip MysteryBoxDrop;
	public AudioClip MysteryBoxOpen;
	public AudioClip NeighSnort;
	public AudioClip PhotoFinishSound;
	public AudioClip PopupOpen;
	public AudioClip RatingCountupSound;
	public AudioClip TickSound;
	public AudioClip TokenSound;
	public AudioClip WhipBad;
	public AudioClip WhipGood;
	public AudioClip WhipPerfect;
	public AudioClip WhipVeryBad;
	public AudioClip WhooshSound;
	public AudioClip WinStinger;
	public AudioClip ZoomSound;

	void Awake()
	{
		instance = this;
	}

	public void PlayBackgroundMusic()
	{
		// The isPlaying check keeps repeated calls from restarting the track, and a source that is
		// already playing keeps its current clip.
		if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingMusic, 1) == 1 && !MusicSource.isPlaying)
		{
			MusicSource.clip = BackgroundMusic;
			MusicSource.loop = true;
			MusicSource.Play();
		}
	}

	public void StopBackgroundMusic()
	{
		MusicSource.Stop();
	}

	public void PlayTrot()
	{
		// With no isPlaying check, a second call restarts the trot from its start.
		if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) == 1)
		{
			TrotSource.clip = Trot;
			TrotSource.loop = true;
			TrotSource.Play();
		}
	}

	public void StopTrot()
	{
		TrotSource.Stop();
	}

	public void StopAllSoundEffects()
	{
		SoundSource.Stop();
		TrotSource.Stop();
	}

	public void MuteAll()
	{
		// Muted sources keep playing silently, so UnmuteAll picks up where they are; the
		// PlayerPrefs settings stay as they are.
		MusicSource.mute = SoundSource.mute = TrotSource.mute = true;
	}

	public void UnmuteAll()
	{
		MusicSource.mute = SoundSource.mute = TrotSource.mute = false;
	}

	/// <summary>
	/// One crown sound per count; a count past the list plays the last.
	/// </summary>
	public void PlayCrownSound(int count)
	{
		// Clamp keeps the index in range: with three clips, count 0 plays Crowns[0] and count 5
		// plays Crowns[2].
		PlaySound(Crowns[Mathf.Clamp(count, 1, Crowns.Length) - 1]);
	}

	public void PlayBabyNeigh()
	{
		PlaySound(BabyNeigh);
	}

	public void PlayBugleSound()
	{
		PlaySound(BugleSound);
	}

	public void PlayButtonSound()
	{
		PlaySound(ButtonSound);
	}

	public void PlayCountupSound()
	{
		PlaySound(CountupSound);
	}

	public void PlayDingNeigh()
	{
		PlaySound(DingNeigh);
	}

	public void PlayEnergySpend()
	{
		PlaySound(EnergySpend);
	}

	public void PlayGallopSound()
	{
		PlaySound(GallopSound);
	}

	public void PlayGateClose()
	{
		PlaySound(GateClose);
	}

	public void PlayGateOpenSound()
	{
		PlaySound(GateOpenSound);
	}

	public void PlayHorseSnort()
	{
		PlaySound(HorseSnort);
	}

	public void PlayMysteryBoxDrop()
	{
		PlaySound(MysteryBoxDrop);
	}

	public void PlayMysteryBoxOpen()
	{
		PlaySound(MysteryBoxOpen);
	}

	public void PlayNeighSnort()
	{
		PlaySound(NeighSnort);
	}

	public void PlayPhotoFinishSound()
	{
		PlaySound(PhotoFinishSound);
	}

	public void PlayPopupOpen()
	{
		PlaySound(PopupOpen);
	}

	public void PlayRatingCountupSound()
	{
		PlaySound(RatingCountupSound);
	}

	public void PlayTickSound()
	{
		PlaySound(TickSound);
	}

	public void PlayTokenSound()
	{
		PlaySound(TokenSound);
	}

	public void PlayWhipBad()
	{
		PlaySound(WhipBad);
	}

	public void PlayWhipGood()
	{
		PlaySound(WhipGood);
	}

	public void PlayWhipPerfect()
	{
		PlaySound(WhipPerfect);
	}

	public void PlayWhipVeryBad()
	{
		PlaySound(WhipVeryBad);
	}

	public void PlayWhooshSound()
	{
		PlaySound(WhooshSound);
	}

	public void PlayWinStinger()
	{
		PlaySound(WinStinger);
	}

	public void PlayZoomSound()
	{
		PlaySound(ZoomSound);
	}

	void PlaySound(AudioClip clip)
	{
		if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingSFX, 1) == 1)
		{
			// PlayOneShot lets effects overlap on one source without changing its clip.
			SoundSource.PlayOneShot(clip);
		}
	}
}
