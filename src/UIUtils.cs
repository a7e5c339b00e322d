using UnityEngine;

public static class UIUtils
{
	public static bool IsStringArabic(string text)
	{
		foreach (char c in text)
		{
			if (c >= '\u0600' && c <= '\u06FF')
			{
				return true;
			}
		}
		return false;
	}
}
