/*
 * Tests the non-UI foundations: the text cache that stores files with version stamps, the asset
 * loader, the profanity filter and the JSON form of TTDateTime. Each test starts its own engine
 * through TestGame. Nothing is shared between tests except what a test itself writes to disk or to
 * player prefs.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using RenmeTec;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	[Fact]
	public void TextAssetCacheReadsBackWhatItWroteUntilTheFileOrTheVersionChanges()
	{
		TestGame.StartEngine();
		TextAssetCache.Initialize();
		Assert.Null(TextAssetCache.Read("dynamic.json"));
		Assert.Null(TextAssetCache.Read("words.json"));
		TextAssetCache.Write("horseshoes=10", "dynamic.json");
		Assert.Equal("horseshoes=10", TextAssetCache.Read("dynamic.json"));

		string path = Path.Combine(Application.persistentDataPath, "dynamic.json");
		// The stored text is changed outside the cache, so the next read must be null. This shows
		// the cache checks the content on disk, not only that the file exists.
		File.WriteAllText(path, File.ReadAllText(path).Replace("=10", "=99"));
		Assert.Null(TextAssetCache.Read("dynamic.json"));

		// Every file cached under an old version is dropped, not only the first one read.
		TextAssetCache.Write("horseshoes=10", "dynamic.json");
		TextAssetCache.Write("first", "words.json");
		// Both entries are stamped "0.9" under the CurrentVersion prefix plus the file name, which
		// marks them as cached by an older version. Reading either then returns null, and the
		// first read also deletes its file, as the File.Exists check shows.
		PlayerPrefs.SetString(PlayerPrefKeys.CurrentVersion + "dynamic.json", "0.9");
		PlayerPrefs.SetString(PlayerPrefKeys.CurrentVersion + "words.json", "0.9");
		Assert.Null(TextAssetCache.Read("dynamic.json"));
		Assert.False(File.Exists(path));
		Assert.Null(TextAssetCache.Read("words.json"));
	}

	[Fact]
	public void AssetLoaderLoadsAWiredPrefabAndATextAsset()
	{
		TestGame.StartEngineOnTestAssets();
		UIButtonMessage button = AssetLoader.Load<UIButtonMessage>("Prefabs/TestButton");
		Assert.Equal("OnTap", button.functionName);
		Assert.Same(button.transform.Find("Target").gameObject, button.target);

		UIButtonMessage copy = UnityEngine.Object.Instantiate(button);
		// After Instantiate, the copy's target must be the copy's own child. A reference still
		// pointing into the loaded prefab would fail Assert.Same.
		Assert.Same(copy.transform.Find("Target").gameObject, copy.target);
		Assert.Equal("Go", copy.target.GetComponent<UILabel>().text);

		// Carriage returns are stripped so the comparison holds whatever line endings the asset
		// was saved with.
		Assert.Equal("first\nsecond", AssetLoader.Load<TextAsset>("Prefabs/words").text.Replace("\r", ""));
	}

	[Fact]
	public void ProfanityFilterCensorsListedWordsAndBlocksAndUnblocksANameOnDisk()
	{
		TestGame.StartEngine();
		// Censoring keeps the first letter and stars the rest, so a six-letter word becomes one
		// letter and five asterisks.
		Assert.Equal("F*****", TTProfanityFilter.GetCensoredWord("Fucker"));
		Assert.Equal("Blaze", TTProfanityFilter.GetCensoredWord("Blaze"));

		Assert.Equal("b****", TTProfanityFilter.AddWordToProfaneDictionary("blaze"));
		// The word was added in lower case, yet the capitalised form is now censored, keeping its
		// own first letter: "B****".
		Assert.Equal("B****", TTProfanityFilter.GetCensoredWord("Blaze"));

		TTProfanityFilter.RemoveWordFromProfaneDictionary("Blaze");
		Assert.Equal("Blaze", TTProfanityFilter.GetCensoredWord("Blaze"));
		Assert.True(TTProfanityFilter.IsWordProfane("fucker"));
	}

	[Fact]
	public void DateTimeRoundTripsThroughItsJsonConverterAndBadTextReadsAsNull()
	{
		TTDateTime date = new TTDateTime(new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc));
		string json = JsonConvert.SerializeObject(date);
		Assert.Equal("\"2026-03-04 05:06:07Z\"", json);
		Assert.Equal(date, JsonConvert.DeserializeObject<TTDateTime>(json));
		// Unparseable text reads as null, but a JSON number is not a string at all and makes
		// Json.NET throw.
		Assert.Null(JsonConvert.DeserializeObject<TTDateTime>("\"not a date\""));
		Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<TTDateTime>("5"));
	}
}
