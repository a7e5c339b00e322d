using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Word list lives in a plain text file under persistentDataPath, one word per line. Every lookup
/// and edit rereads the whole file.
/// </summary>
public class TTProfanityFilter : MonoBehaviour {
	/// Uses a local list of words to determine whether or not we should censor a given word

	public static string GetCensoredWord(string word) {
		
		// Profane words are returned censored and never go through Arabic reshaping.
		if(IsWordProfane(word))
		{
			word = CensorWord(word);
		}
		else
		{
			if(UIUtils.IsStringArabic(word))
			{
				Logger.Info("Arabic word found " + word, "cyan");

				 word = ArabicSupport.ArabicFixer.Fix (word);
				Logger.Info("Arabic word fixed " + word, "cyan");
			}
		}
		
		
		return word;
	}

	/// Identifies if word is in bad words dictionary and turns it to ***** style
	private static string CensorWord(string original) {
		// Needs at least one character; chars[0] throws on an empty string. Keeps the first letter
		// and stars the rest, so "horse" becomes "h****".
		char[] chars = original.ToCharArray();
		string censored = chars[0].ToString();


		for (int i = 1; i < chars.Length; i++)
		{
			censored+="*";
		}
		
		return censored;
	}

	/// See if a word is in our custom list of bad words
	public static bool IsWordProfane(string word)
	{
		bool isProfane = false;
		List<string> badWords = GetLocalListOfProfaneWords();

		// Only the lowercased input is matched, so the list has to hold lowercase entries.
		if(badWords.Contains(word.ToLower()))
		{
			isProfane = true;
		}

		return isProfane; 
	}

	
	// Save that a word is offensive to the local dictionary
	public static string AddWordToProfaneDictionary(string word)
	{
		List <string> badWords = GetLocalListOfProfaneWords();

		if(!badWords.Contains(word))
		{
			badWords.Add(word);
		}

		string path =Path.Combine(Application.persistentDataPath,"eyeswideshut");
		FileInfo fileInfo = new FileInfo(path);
		if(fileInfo.Exists)
		{
			fileInfo.Delete();
		}
		// The file is rebuilt from the full merged list, so the built-in entry gets written into
		// it as well.
		StreamWriter writer = new StreamWriter(path);

		foreach(string profaneWord in badWords)
		{
			writer.WriteLine(profaneWord);
		}
		writer.Close();

		
		return CensorWord(word);
	}

	// Save that a word is no longer contains a word that is offensive
	// to the local dictionary
	public static void RemoveWordFromProfaneDictionary(string word)
	{
		List <string> badWords = GetLocalListOfProfaneWords();
		
		if(badWords.Contains(word.ToLower()))
		{
			badWords.Remove(word.ToLower());
		}
		
		string path =Path.Combine(Application.persistentDataPath,"eyeswideshut");
		FileInfo fileInfo = new FileInfo(path);
		if(fileInfo.Exists)
		{
			fileInfo.Delete();
		}
		StreamWriter writer = new StreamWriter(path);
		
		foreach(string profaneWord in badWords)
		{
			writer.WriteLine(profaneWord);
		}
		writer.Close();
	}
	
	// Retrieve all offensive words from the local file system
	private static List<string> GetLocalListOfProfaneWords()
	{
		List<string> badWords = new List<string>();
		badWords.Add("fucker");

		// Dirty words go here
		string path = Path.Combine(Application.persistentDataPath,"eyeswideshut");
		FileInfo fileInfo = new FileInfo (path); 
		if (fileInfo.Exists) {
			StreamReader reader = fileInfo.OpenText();
			string word ="";

			// Blank lines are skipped and file entries are lowercased before they are added.
			while ((word = reader.ReadLine () ) != null) {
				if(!badWords.Contains(word) && word.Length > 0)
				{
					badWords.Add(word.ToLower());
				}
			}

			reader.Close();
		}


		return badWords;
	}

}
