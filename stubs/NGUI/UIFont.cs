// Stand-in for NGUI's font and atlas assets (UIFont, UIAtlas): a font that can be pointed at a replacement, an
// atlas that knows its sprites by name; no glyphs, no pixels.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

[Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}
