using System.Collections.Generic;

/// <summary>
/// Looks keys up in the current language; each {name} in the text takes its value from the hash.
/// </summary>
public class iLoc : TTLocManager
{
	public static LocalizedString T(LocalizationKey key, iLocHash hash = null)
	{
		string text = Instance.GetString((string)key);
		if (hash != null)
		{
			foreach (KeyValuePair<string, string> pair in hash)
				text = text.Replace("{" + pair.Key + "}", pair.Value);
		}
		return new LocalizedString(text);
	}

	public static LocalizedString T(LocalizationKey key, string name, string value)
	{
		return T(key, new iLocHash(name, value));
	}
}
