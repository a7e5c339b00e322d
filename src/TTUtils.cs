/*
 * Static helpers the game shares: reading the commit id from a cloud build manifest, mapping
 * numbers between ranges, converting colours to and from "r,g,b,a" text, and resetting or moving
 * transforms. Both colour methods use the invariant culture, so text written by ColorToRGBAString
 * reads back through StringToColor on any device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

public static class TTUtils
{
	/// <summary>
	/// The commit id in the cloud build manifest, or null when the build has none.
	/// </summary>
	public static string GetCloudBuildScmCommitId()
	{
		TextAsset manifest = Resources.Load<TextAsset>("UnityCloudBuildManifest.json");
		// With no manifest asset, it returns before any parsing.
		if (manifest == null)
		{
			return null;
		}
		var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(manifest.text);
		object commitId;
		// A commit id stored as something other than a string also gives null through the as cast.
		return values.TryGetValue("scmCommitId", out commitId) ? commitId as string : null;
	}

	public static uint MaxUINT()
	{
		return uint.MaxValue;
	}

	public static int MaxINT()
	{
		return int.MaxValue;
	}

	/// <summary>
	/// Maps value from one range onto another, linearly; beyond the range it extrapolates unless
	/// clamped.
	/// </summary>
	public static float MapRange(float value, float fromMin, float fromMax, float toMin, float toMax, bool clamp = false)
	{
		// MapRange(5, 0, 10, 100, 200) gives t 0.5 and 150; a value of 15 gives t 1.5, so 250
		// unclamped or 200 clamped.
		float t = (value - fromMin) / (fromMax - fromMin);
		if (clamp)
			t = Mathf.Clamp01(t);
		return toMin + (toMax - toMin) * t;
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return Array.IndexOf(array, item) >= 0;
	}

	public static float Round(float value, int digits)
	{
		return (float)Math.Round(value, digits);
	}

	public static void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public static void ResetToZero(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	public static void SetLocalPosX(this Transform transform, float x)
	{
		// localPosition returns a copy of the Vector3 struct, so the changed copy must be assigned
		// back.
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}

	/// <summary>
	/// "r,g,b,a"; an empty or malformed string is white, which leaves a tint unchanged.
	/// </summary>
	public static Color StringToColor(string rgba)
	{
		// Null becomes empty, which splits to one part and so gives white. The invariant culture
		// keeps "." as the decimal mark, which matters because "," already separates the channels.
		string[] parts = (rgba ?? string.Empty).Split(',');
		float r, g, b, a;
		if (parts.Length == 4 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out r)
			&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g)
			&& float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b)
			&& float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a))
		{
			return new Color(r, g, b, a);
		}
		return Color.white;
	}

	public static string ColorToRGBAString(Color color)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", color.r, color.g, color.b, color.a);
	}

	public static void ChangeLayerOnGameObjectAndChildren(GameObject obj, string layerName)
	{
		obj.layer = LayerMask.NameToLayer(layerName);
		// Recurses through every child, active or not, to any depth.
		foreach (Transform child in obj.transform)
			ChangeLayerOnGameObjectAndChildren(child.gameObject, layerName);
	}
}
