using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current language and its strings, read from Resources/Localization/&lt;LANGUAGE&gt;.txt, one
/// KEY=value a line. A key the language lacks takes the English text; a key no table holds shows
/// itself. The language is kept in PlayerPrefs; setting it swaps the fonts for it.
/// </summary>
public class TTLocManager
{
	/// <summary>In LanguageSelector's order.</summary>
	public enum Language { ENGLISH, FRENCH, ITALIAN, GERMAN, SPANISH, CHINESE, JAPANESE, ARABIC, PORTUGUESE, RUSSIAN, TURKISH }

	private static TTLocManager _instance;
	public static TTLocManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TTLocManager();
				_instance.LoadStrings((Language)PlayerPrefs.GetInt(PlayerPrefKeys.LanguagePref, 0));
			}
			return _instance;
		}
	}

	public Language CurLanguage { get; private set; }

	private Dictionary<string, string> _strings;

	public void SetLanguage(Language language)
	{
		PlayerPrefs.SetInt(PlayerPrefKeys.LanguagePref, (int)language);
		LoadStrings(language);
		FontManager.Instance.CheckForLocalizedTextFieldSwap();
	}

	public string GetString(string key)
	{
		string text;
		return _strings.TryGetValue(key, out text) ? text : key;
	}

	private void LoadStrings(Language language)
	{
		CurLanguage = language;
		_strings = new Dictionary<string, string>();
		ReadTable(Language.ENGLISH);
		if (language != Language.ENGLISH)
			ReadTable(language);
	}

	private void ReadTable(Language language)
	{
		TextAsset table = Resources.Load<TextAsset>("Localization/" + language);
		if (table == null)
			return;
		foreach (string line in table.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
				_strings[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
		}
	}
}
