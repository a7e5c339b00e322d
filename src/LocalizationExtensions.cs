public static class LocalizationExtensions
{
	/// <summary>The string as a key of the strings table, looked up.</summary>
	public static LocalizedString ToLoc(this string key)
	{
		return iLoc.T(key);
	}
}
