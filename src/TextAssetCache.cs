using System;
using System.IO;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using RenmeTec;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Caches text under persistentDataPath in a JSON envelope, hashed over the text and the write
/// date. Initialize must run before Read or Write, because ComputeHash uses _sha1.
/// </summary>
public class TextAssetCache
{
    private class CachedTextEnvelope
    {
        public string text;
        public string hash;
        public string date;
        public string version;
    }

    private static readonly RenmeTec.Logger _logger = new RenmeTec.Logger("TextAssetCache");
    private static SHA1 _sha1;

    public static void Initialize()
    {
        _sha1 = SHA1.Create();
    }

    /// <summary>
    /// Read the specified cache file.
    /// </summary>
    /// <returns>The cached text in the file, or null.</returns>
    /// <param name="cacheFileName">Cache file name.</param>
    public static string Read(string cacheFileName)
    {
        string textString = null;
            
        FileInfo fileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, cacheFileName));


        // On a version mismatch this file is deleted and the current version recorded for it alone,
        // so this call returns null and each other file of the old version is dropped at its own read.
        if (PlayerPrefs.GetString(PlayerPrefKeys.CurrentVersion + cacheFileName, string.Empty) != CurrentBundleVersion.version)
        {
            _logger.Info("NEW VERSION: Deleting cache: " + cacheFileName, "red");
            // FileInfo.Delete does nothing when the file is absent.
            fileInfo.Delete();
            PlayerPrefs.SetString(PlayerPrefKeys.CurrentVersion + cacheFileName, CurrentBundleVersion.version);
        }
        else if (fileInfo.Exists)
        {
            _logger.Info("Loading file! " + fileInfo.FullName, "yellow");
            using (StreamReader reader = fileInfo.OpenText())
            {
                string data = reader.ReadToEnd();
                // Bad JSON, or a null text or date that makes ComputeHash throw, ends here and
                // returns null.
                try
                {
                    var envelope = JsonConvert.DeserializeObject<CachedTextEnvelope>(data);
                    var hash = ComputeHash(envelope.text, envelope.date);
                    // A mismatch means the text or date changed after writing, and the cached text
                    // is not returned.
                    if (hash != envelope.hash)
                    {
                        _logger.Error("Unexpected hash. Not going to use locally cached data.");
                    }
                    else
                    {
                        _logger.Info("Hash matches, using cached data!", "cyan");
                        textString = envelope.text;
                    }
                }
                catch
                {
                    _logger.Error("Failed to deserialize cached data object");
                }
            }
        }
        return textString;
    }

    /// <summary>
    /// Write the specified cache file.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="cacheFileName">Cache file name.</param>
    public static void Write(string text, string cacheFileName)
    {
        FileInfo fileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, cacheFileName));

        //if the file exists, remove it
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }

        var envelope = new CachedTextEnvelope();
        // The date string is stored verbatim and rehashed as a string on read, so it never has to
        // be parsed back.
        envelope.date = DateTime.Now.ToString(CultureInfo.InvariantCulture);
        envelope.text = text;
        envelope.hash = ComputeHash(text, envelope.date);
        envelope.version = "1";
        var data = JsonConvert.SerializeObject(envelope);

        //write the file
        _logger.Info("Caching data to " + fileInfo.FullName, "yellow");
        using (StreamWriter writer = new StreamWriter(fileInfo.FullName))
        {
            // The trailing newline is whitespace after the JSON and does not affect
            // deserialization.
            writer.WriteLine(data);
        }
    }

    public static void Delete(string cacheFileName)
    {
        FileInfo fileInfo = new FileInfo(Path.Combine(Application.persistentDataPath, cacheFileName));

        //if the file exists, remove it
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }

    private static string ComputeHash(string text, string dateString)
    {
        // Appending lengths separates the fields. Example: text "ab" and date "x" hash the string
        // "ab2x1". The result is 40 uppercase hex characters.
        byte[] hash = _sha1.ComputeHash(Encoding.UTF8.GetBytes(text + text.Length + dateString + dateString.Length));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }
}
