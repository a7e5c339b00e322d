using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen and music to black, shows the sunset for up to 15 seconds, then fades back and
/// destroys itself, raising OnComplete on the way out.
/// </summary>
public class MontageSunset : MonoBehaviour
{
	public UnityEngine.CanvasGroup BlackCanvas;
	public AudioSource MusicSource;

	private Color	_origAmbientColor;
	public delegate void FinishHandler();
	public static event MontageSunset.FinishHandler OnComplete;

	public static void RaiseMontageComplete()
	{
		if (MontageSunset.OnComplete != null)
			MontageSunset.OnComplete();
	}

	void Awake()
	{
        _origAmbientColor = RenderSettings.ambientLight;
		BlackCanvas.alpha = 0;
		if (AudioManager.instance != null)
			AudioManager.instance.StopBackgroundMusic();
		MusicSource.volume = 0;
		if (PlayerPrefs.GetInt(PlayerPrefKeys.SettingMusic, 1) == 1)
			MusicSource.Play();

		HUDScript.Instance.DisableBackButton();    // Just back to always have the HUD gone during the sunset
		HUDScript.Instance.HideHUD();
		InputThief.Instance.ActivateHidden();		// Hide InputThief also

		StartCoroutine(StartScene());
	}

	IEnumerator StartScene()
	{
		// At 0.35 alpha per second each full fade takes about 1 / 0.35 = 2.9 seconds.
		const float FADE_SPEED = 0.35f;
		float alpha = 0;

		// Fade in to black
		while (alpha < 1.0f)
		{
			alpha += Time.deltaTime * FADE_SPEED;
			BlackCanvas.alpha = Mathf.Clamp(alpha, 0, 1);
			MusicSource.volume = Mathf.Clamp(1 - alpha, 0, 1);
			yield return new WaitForEndOfFrame();
		}
		// Volume goes back to full while the screen is black, so the music is audible through the
		// sunset after being faded out.
		MusicSource.volume = 1;

		// Now while you cannot see anything, make the sunset start
		if (BarnHelpers.Instance != null)
			BarnHelpers.Instance.Disable3dCameras();
		// Saved ambient light is restored in ExitScene, so every path out must go through
		// ExitScene.
		RenderSettings.ambientLight = Color.black;
        
		// Waits for the sunset prefab to be parented before fading the black away.
		yield return StartCoroutine(LoadSunsetPrefab());

		// Now fade out to see sunset
		while (alpha > 0f)
		{
			alpha -= Time.deltaTime * FADE_SPEED;
			BlackCanvas.alpha = Mathf.Clamp(alpha, 0, 1);
			yield return new WaitForEndOfFrame();
		}

		// Allow for a few seconds with the sunset
		float elapsed = 0;
		while (elapsed < 15)
		{
			elapsed += Time.deltaTime;

			// Escape ends the montage at once, skipping the closing fade; ExitScene then snaps
			// alpha to 1 and volume to 0.
			if (Input.GetKey(KeyCode.Escape))
			{
				ExitScene();
				// Ends the coroutine, so the final fade loop and a second ExitScene call do not run.
				yield break; // If the Escapce key has been pressed, get out of this coroutine prematurely
			}

			yield return new WaitForEndOfFrame();
		}

		// Fade back out to black
		while (alpha < 1.0f)
		{
			alpha += Time.deltaTime * FADE_SPEED;
			BlackCanvas.alpha = Mathf.Clamp(alpha, 0, 1);
			MusicSource.volume = Mathf.Clamp(1 - alpha, 0, 1);
			yield return new WaitForEndOfFrame();
		}

		ExitScene();
	}

	private void ExitScene()
	{
		MusicSource.volume = 0;
		BlackCanvas.alpha = 1;
		// Listeners are notified before the HUD and input are restored.
		RaiseMontageComplete();
        RenderSettings.ambientLight = _origAmbientColor;
		InputThief.Instance.Deactivate(true);
		HUDScript.Instance.ShowHUD();
        Destroy(gameObject);		// Cleanup ourselves from here
	}

    IEnumerator LoadSunsetPrefab()
    {
        GameObject sunset = Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/CheesySunset"));

        if (sunset != null)
        {   // This is the 2D representation of the sunset - to mimic the 3D sunset - would work if there was not back to back sunset
            sunset.transform.SetParent(this.transform);
            TTUtils.ResetToZero(sunset.transform);
        }
        
        yield return null;
    }
}
