/*
 * Collects string pairs and ignores any call with a null key or value; a repeated key is logged
 * and the first value is kept.
 */
using System.Collections.Generic;

public class OmniataDictionary {

	private Dictionary<string, string> _dictionary = new Dictionary<string, string>();
	public Dictionary<string, string> Dictionary
	{
		get { return _dictionary;}
	}
	
	public void Add(string key, string val)
	{
		if (key != null && val != null) 
		{
			if (_dictionary.ContainsKey(key))
			{
				Logger.Error(key + " added to this dictionary already, stupid");
			}
			else{
				
				// A length of 255 or more only logs an error; the pair is still added unchanged.
				if (key.Length >= 255)
				{
					Logger.Error("Key " + key + " is too long for omniata and will be truncated.");
				}
				
				if (val.Length >= 255)
				{
					Logger.Error("Value " + val + " is too long for omniata and will be truncated.");
				}
				_dictionary.Add(key, val);	
			}
		}
	}
}
