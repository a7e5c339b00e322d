using System;
using DG.Tweening;
using UnityEngine;

public static class UIUtils
{
	public static bool IsStringArabic(string text)
	{
		foreach (char c in text)
		{
			if (c >= '\u0600' && c <= '\u06FF')
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A colour from 0-255 channel values.
	/// </summary>
	public static Color GetSpriteColorFromRGB(float r, float g, float b)
	{
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	/// <summary>
	/// "m:ss.ff", e.g. 83.456 seconds gives "1:23.45".
	/// </summary>
	public static string GetRaceTimeString(float seconds)
	{
		int minutes = (int)(seconds / 60f);
		return minutes + ":" + (seconds - minutes * 60).ToString("00.00");
	}

	/// <summary>
	/// "h:mm:ss" from an hour up, "m:ss" below.
	/// </summary>
	public static string GetTimeStringFromSecs(double seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
		if (t.TotalHours >= 1)
			return (int)t.TotalHours + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
		return t.Minutes + ":" + t.Seconds.ToString("00");
	}

	/// <summary>
	/// The two largest units, e.g. "2d 5h", "5h 3m" or "3m 12s".
	/// </summary>
	public static string GetLongerTimeStringFromSecs(double seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
		if (t.Days > 0)
			return t.Days + iLoc.T("timeD") + " " + t.Hours + iLoc.T("timeH");
		if (t.Hours > 0)
			return t.Hours + iLoc.T("timeH") + " " + t.Minutes + iLoc.T("timeM");
		return t.Minutes + iLoc.T("timeM") + " " + t.Seconds + iLoc.T("timeS");
	}

	public static string GenerateGuestUsername()
	{
		return "Guest" + UnityEngine.Random.Range(10000, 100000);
	}

	/// <summary>
	/// A name is valid when it holds more than white space.
	/// </summary>
	public static bool IsValidString(string text)
	{
		return !string.IsNullOrEmpty(text) && text.Trim().Length > 0;
	}

	/// <summary>
	/// Punches the object's scale and lets it settle back; a zero punch takes the default size.
	/// </summary>
	public static void PunchScale(this GameObject obj, Vector3 punch = default(Vector3), float duration = 0.3f, TweenCallback onComplete = null)
	{
		if (punch == Vector3.zero)
			punch = new Vector3(0.1f, 0.1f, 0.1f);
		obj.transform.DOPunchScale(punch, duration).OnComplete(onComplete);
	}

	/// <summary>
	/// Slides the object down by a screen height, then calls onComplete.
	/// </summary>
	public static void SlideDown(GameObject obj, float duration, Action onComplete)
	{
		obj.transform.DOLocalMoveY(obj.transform.localPosition.y - Screen.height, duration).OnComplete(() => {
			if (onComplete != null)
				onComplete();
		});
	}

	/// <summary>
	/// How much more the currencies are worth at the runtime exchange rates than the item costs, in
	/// percent of its cost (in cents); 0 or less means no discount.
	/// </summary>
	public static int GetDiscountPct(int premium, int cash, int costUsd)
	{
		TTRuntimeVars vars = TTRuntime.Instance.Variables;
		float worthCents = (premium / vars.exchangeRateHorsehoesPerDollar + cash / vars.exchangeRateCashPerDollar) * 100f;
		return costUsd > 0 ? UnityEngine.Mathf.RoundToInt((worthCents - costUsd) * 100f / costUsd) : 0;
	}

	/// <summary>
	/// The discount the shop shows: the surplus in percent of the worth (twice the worth of the price
	/// is "50%"), as the special bundle overlay works it out; empty when there is no discount.
	/// </summary>
	public static string GetDiscountString(int premium, int cash, int costUsd)
	{
		int pct = GetDiscountPct(premium, cash, costUsd);
		return pct > 0 ? UnityEngine.Mathf.RoundToInt(pct * 100f / (100 + pct)) + "%" : string.Empty;
	}
}
