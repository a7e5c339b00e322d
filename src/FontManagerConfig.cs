/*
 * An asset holding the three reference fonts and the dynamic and bitmap fonts that FontManager
 * points them to.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Brightfield Games/Scriptable Objects/FontManagerConfig")]
public class FontManagerConfig : ScriptableObject
{
	public UIFont DynamicFont;
	public UIFont FontPrefab;
	public UIFont BitmapFont;

	public UIFont RefSmallFontPrefab;
	public UIFont SmallFontBitmap;
	
	public UIFont RefLargeFontPrefab;
	public UIFont LargeFontBitmap;
}
