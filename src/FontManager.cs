/*
 * A singleton that Initialize builds from a FontManagerConfig; Instance stays null until then.
 * CheckForLocalizedTextFieldSwap points the three reference fonts at the dynamic font for any
 * language but English, and at the bitmap fonts for English or when iLoc has no instance.
 */
using UnityEngine;

public class FontManager
{
	public static FontManager Instance;

	FontManagerConfig config;

	private FontManager(FontManagerConfig config)
	{
		this.config = config;
	}

	public static void Initialize(FontManagerConfig config)
	{
		Instance = new FontManager(config);
	}

	public void CheckForLocalizedTextFieldSwap()
	{
		// Arabic language requires the use of a dynamic font
		if (iLoc.Instance != null && iLoc.Instance.CurLanguage != TTLocManager.Language.ENGLISH)
		{
			config.FontPrefab.replacement = config.DynamicFont;
			config.RefSmallFontPrefab.replacement = config.DynamicFont;
			config.RefLargeFontPrefab.replacement = config.DynamicFont;
        }
		else
		{
			config.FontPrefab.replacement = config.BitmapFont;
			config.RefSmallFontPrefab.replacement = config.SmallFontBitmap;
			config.RefLargeFontPrefab.replacement = config.LargeFontBitmap;
        }
	}
}
