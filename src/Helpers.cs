using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Scene singleton holding what one screen or scene leaves for the next (a screen to force, the
/// scene to load, queued popups, the race start result, deep links), and small shared helpers.
/// </summary>
public class Helpers : MonoBehaviour
{
	public static Helpers instance;

	public enum RaceStartResult { NONE, GOOD, GREAT, PERFECT }

	public static string IconCashSpriteName = "HorseBucksIcon";
	public static string IconHorseshoesSpriteName = "HorseShoeIcon";

	public string FORCE_SCREEN_LOAD = string.Empty;
	public string SCENE_TO_LOAD = string.Empty;
	public bool ALLOW_UPGRADE_PROMPTS;
	public bool ALLOW_BREEDING_PROMPTS;
	public bool QUEUE_INTERSTITIAL;
	public bool QUEUE_CUP_WIN;
	public bool IS_DEBUG_RACE;

	public RaceStartResult _raceStartResult;
	public string _upgradeDeepLink = string.Empty;
	public string _lastRequirement = string.Empty;

	public Dictionary<string, Texture> ProfilePictureCache = new Dictionary<string, Texture>();

	// Tints of the colourable icon sprites: the plain coats, and the two-colour shirts by their first colour.
	static readonly Dictionary<string, Color> HorseColors = new Dictionary<string, Color> {
		{ "Horse_Black", new Color(0.15f, 0.15f, 0.15f) }, { "Horse_Brown", new Color(0.45f, 0.27f, 0.13f) },
		{ "Horse_BrownLight", new Color(0.72f, 0.52f, 0.32f) }, { "Horse_Gray", new Color(0.6f, 0.6f, 0.6f) } };
	static readonly Dictionary<string, Color> ShirtColors = new Dictionary<string, Color> {
		{ "Shirt_BlackYellow", Color.black }, { "Shirt_BlueYellow", Color.blue }, { "Shirt_GreenRed", Color.green },
		{ "Shirt_OrangeWhite", new Color(1f, 0.5f, 0f) }, { "Shirt_PurpleWhite", new Color(0.5f, 0f, 0.5f) },
		{ "Shirt_PinkWhite", new Color(1f, 0.5f, 0.7f) }, { "Shirt_RedWhite", Color.red },
		{ "Shirt_SkyblueGreen", new Color(0.5f, 0.8f, 1f) } };

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A data field as an int; a blank or malformed field is 0.
	/// </summary>
	public static int IntFromString(string text)
	{
		int value;
		int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	/// <summary>
	/// A data field as a float; a blank or malformed field is 0.
	/// </summary>
	public static float FloatFromString(string text)
	{
		float value;
		float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public void AddTextureToPictureCache(string url, Texture texture)
	{
		ProfilePictureCache[url] = texture;
	}

	/// <summary>
	/// Shuffles the array in place and returns it.
	/// </summary>
	public int[] ShuffleArray(int[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int swap = array[i];
			array[i] = array[j];
			array[j] = swap;
		}
		return array;
	}

	/// <summary>
	/// The race's name in the current language; the mission type is the key.
	/// </summary>
	public string GetRaceNameFromType(string type)
	{
		return iLoc.T(type);
	}

	/// <summary>
	/// Resources/HorseTextures/&lt;kind&gt;/&lt;name&gt;, or defaultTexture when there is none.
	/// </summary>
	public Texture GetTexture(string kind, string name, Texture defaultTexture = null)
	{
		Texture texture = RenmeTec.AssetLoader.Load<Texture2D>("HorseTextures/" + kind + "/" + name);
		return texture != null ? texture : defaultTexture;
	}

	/// <summary>
	/// Eases the main camera's field of view to the given one.
	/// </summary>
	public IEnumerator SmoothZoomIn(float fieldOfView)
	{
		Camera camera = Camera.main;
		while (camera != null && Mathf.Abs(camera.fieldOfView - fieldOfView) > 0.1f)
		{
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fieldOfView, 5f * Time.deltaTime);
			yield return null;
		}
		if (camera != null)
			camera.fieldOfView = fieldOfView;
	}

	/// <summary>White for a coat that is not a plain colour.</summary>
	public Color GetColorFromHorseColor(string horseColor)
	{
		Color color;
		return HorseColors.TryGetValue(horseColor, out color) ? color : Color.white;
	}

	/// <summary>White for a shirt that is not a two-colour one.</summary>
	public Color GetColorFromJockeyColor(string jockeyColor)
	{
		Color color;
		return ShirtColors.TryGetValue(jockeyColor, out color) ? color : Color.white;
	}

	/// <summary>
	/// A country shirt ("Shirt_" and a CountryEnum name) gives the country's sprite, named after
	/// the country; any other shirt gives an empty string.
	/// </summary>
	public string GetCountrySpriteFromJockeyColor(string jockeyColor)
	{
		string country = jockeyColor.Replace("Shirt_", string.Empty);
		return Enum.IsDefined(typeof(CountryEnum), country) ? country : string.Empty;
	}

	/// <summary>Shirts other than the two-colour ones have their own mask icons.</summary>
	public bool GetIsSpecialMaskTexture(string jockeyColor)
	{
		return !ShirtColors.ContainsKey(jockeyColor);
	}

	/// <summary>Coats other than the plain colours and the premium ones, such as the zebra.</summary>
	public bool GetIsSpecialHorseTexture(string horseColor)
	{
		return !HorseColors.ContainsKey(horseColor) && !GetIsPremiumSpecialHorseTexture(horseColor);
	}

	public bool GetIsPremiumSpecialHorseTexture(string horseColor)
	{
		return horseColor.Contains("Special_Premium_");
	}

	/// <summary>
	/// Unlocks every locked tier whose horse has grown up.
	/// </summary>
	public static void CheckForRegionUnlock()
	{
		for (int tier = 1; tier <= RegionDataManager.Instance.MAX_REGIONS; tier++)
		{
			Horse horse = UserHorseManager.GetHorseByTier(tier);
			if (RegionDataManager.Instance.GetIsRegionLocked(tier) && horse != null && horse.lifeStage == Horse.LifeStage.ADULT)
				RegionDataManager.Instance.SetRegionLockStatus(tier, false);
		}
	}
}
