using System.Collections.Generic;

/// <summary>
/// Placeholder values for iLoc.T, given as name, value, name, value ...
/// </summary>
public class iLocHash : Dictionary<string, string>
{
	public iLocHash(params string[] namesAndValues)
	{
		for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			this[namesAndValues[i]] = namesAndValues[i + 1];
	}
}
