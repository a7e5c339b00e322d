using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A full-screen black overlay: fading out covers the screen, fading in uncovers it. The callback
/// runs when the fade ends.
/// </summary>
public class TTCameraFade : MonoBehaviour
{
	private static TTCameraFade _instance;

	public UIWidget Overlay;

	void Awake()
	{
		_instance = this;
	}

	public static void DoFadeIn(float time = 1f, Action onComplete = null)
	{
		Fade(0f, time, onComplete);
	}

	public static void DoFadeOut(float time, Action onComplete = null)
	{
		Fade(1f, time, onComplete);
	}

	private static void Fade(float alpha, float time, Action onComplete)
	{
		UIWidget overlay = _instance.Overlay;
		DOTween.To(() => overlay.alpha, x => overlay.alpha = x, alpha, time).OnComplete(() => {
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
