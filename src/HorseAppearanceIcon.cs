using UnityEngine;

public class HorseAppearanceIcon : MonoBehaviour
{
	public UISprite HorseHead;
	public UISprite HorseMask;

	private string HorseIconMaskColorableSpriteName			= "HorseIconMaskColorable";
	private string HorseIconHorseColorableSpriteName		= "HorseIconHorseColorable";

	private void Awake()
	{
		if (HorseHead == null)
		{
			// When not assigned in the inspector, falls back to children named exactly "HorseHead"
			// and "HorseMask".
			HorseHead = gameObject.transform.FindChild("HorseHead").GetComponent<UISprite>();
		}
		
		if (HorseMask == null)
		{
			HorseMask = gameObject.transform.FindChild("HorseMask").GetComponent<UISprite>();
		}
	}

	public void SetHorseIconFromJockeyColorAndHorseColor(string jockeyColor, string horseColor, Color colorMod)
	{
		// An empty string draws the part black, as SetLockedHorse does. A null value is not equal
		// to string.Empty and goes on to SetHorseMaskColor.
		if (jockeyColor == string.Empty)
		{
			HorseMask.color = Color.black;
		}
		else
		{
			SetHorseMaskColor(jockeyColor);
		}
		
		if (horseColor == string.Empty)
		{
			HorseHead.color = Color.black;
		}
		else
		{
			SetHorseColor(horseColor);

			// The modifier multiplies the head tint. White is skipped because multiplying by it
			// changes nothing.
			if (colorMod != Color.white)
			{
				HorseHead.color *= colorMod;
			}
		}
		
	}

	/// <summary>
	/// passing in NULL will default the avatar to a placeholder
	/// </summary>
	/// <param name="myHorse"></param>
	public void SetHorseIcon(Horse myHorse)
	{
		if (myHorse == null)
		{
			SetHorseIconFromJockeyColorAndHorseColor(string.Empty, string.Empty, Color.white);
			return;
		}

		SetHorseIconFromJockeyColorAndHorseColor(myHorse.jockeycolor, myHorse.horsecolor, Color.white);

		if (myHorse != null)
		{
			if (myHorse.hybridtexturetwo != string.Empty)
			{
				// A hybrid second texture redraws the whole icon with the hybrid color modifier,
				// overriding the call above.
				SetHorseIconFromJockeyColorAndHorseColor(myHorse.jockeycolor, myHorse.hybridtexturetwo, myHorse.hybridColorMod);
			}
		}
	}

	public void SetLockedHorse()
	{
		// Only the tint changes; the sprites from the last call stay as they were.
		HorseMask.color = Color.black;
		HorseHead.color = Color.black;
	}

	private void SetHorseMaskColor(string jockeyColor)
    {
      if (Helpers.instance.GetIsSpecialMaskTexture(jockeyColor))
      {
          // Magenta is set first. If no "icon_Mask_" sprite exists, the mask stays magenta on the
          // colorable sprite.
          HorseMask.color = Color.magenta;
          SetSpecialHorseMaskSprite(jockeyColor);
      }
      else
      {
          HorseMask.spriteName = HorseIconMaskColorableSpriteName;
          Color newColor = Helpers.instance.GetColorFromJockeyColor(jockeyColor);
          HorseMask.color = newColor;
      }
	}

	private void SetHorseColor(string horseColor)
	{
		// in a horseHead/mask pair, the head needs to reset to it's own atlas, because some mask textures use a new atlas
		HorseHead.atlas = ScreenManager.Instance.Atlas01;
		
		// The special check runs before the premium special check, so a texture matching both
		// takes the special path.
		if (Helpers.instance.GetIsSpecialHorseTexture(horseColor))
		{
			// The head stays black on the colorable sprite unless an "icon_" sprite is found.
			HorseHead.color = Color.black;
			SetSpecialHorseHeadSprite(horseColor);
		}
		else if (Helpers.instance.GetIsPremiumSpecialHorseTexture(horseColor))
		{
			HorseHead.color = Color.black;
			SetSpecialPremiumHorseHeadSprite(horseColor);
		}
		else
		{
			HorseHead.spriteName = HorseIconHorseColorableSpriteName;
			HorseHead.color = Helpers.instance.GetColorFromHorseColor(horseColor);
		}
	}

	private void SetSpecialPremiumHorseHeadSprite(string HorseTexture)
	{
		// Premium icons are looked up on UIHorseTextures. Without a match, the head falls back to
		// the Atlas01 colorable sprite tinted white.
		HorseHead.atlas = ScreenManager.Instance.UIHorseTextures;
		HorseHead.spriteName = HorseIconHorseColorableSpriteName;

		// this needs to say _ANual because i wrote the spin code above to say Special_Premium_ don't change,
		// change the icon textures to say _Annual and the base textures to be Special_Premium_
		if (HorseHead.atlas.GetSprite("icon_" + HorseTexture) != null)
		{
			HorseHead.color = Color.white;
			HorseHead.spriteName = "icon_" + HorseTexture;
		}
		else  // otherwise its probably a new texture that also uses special_premium_, but doesn't follow the above convention
		{
			HorseHead.color = Color.white;
			
			// try to find this new texture on the standrard atlas
			HorseHead.atlas = ScreenManager.Instance.Atlas01;
			HorseHead.spriteName = HorseIconHorseColorableSpriteName;
		}
	}

	private void SetSpecialHorseHeadSprite(string HorseTexture)
	{
		HorseHead.spriteName = HorseIconHorseColorableSpriteName;
		
		if (HorseHead.atlas.GetSprite("icon_" + HorseTexture) != null)
		{
			HorseHead.color = Color.white;
			HorseHead.spriteName = "icon_" + HorseTexture;
		}

		// zebra brown doesn't follow the convention, so hack a special zebra white with brown color mod
		if (HorseTexture == "Horse_Zebra_Brown")
		{
			HorseHead.spriteName = "icon_Horse_Zebra_White";
			// The Zebra Brown and Tiger checks override whatever the lookup above chose, reusing
			// the Zebra White icon with a tint.
			HorseHead.color = new Color32(174, 134, 99, 255);
		}

		// tiger doesn't follow the convention, so hack a special zebra white with tiger color mod
		if (HorseTexture == "Horse_Tiger")
		{
			HorseHead.spriteName = "icon_Horse_Zebra_White";
			HorseHead.color = new Color32(174, 75, 20, 255);
		}
	}
	
	private void SetSpecialHorseMaskSprite(string HorseTexture)
	{
		HorseMask.spriteName = HorseIconMaskColorableSpriteName;
		
		if (HorseMask.atlas.GetSprite("icon_Mask_" + HorseTexture) != null)
		{
			HorseMask.color = Color.white;
			HorseMask.spriteName = "icon_Mask_" + HorseTexture;
		}
	}
	
	public void SetDepth(int BaseDepth = 0)
	{
		// Head, then mask one above it, then overlay two above, so the mask draws over the head.
		HorseHead.depth = BaseDepth;
		HorseMask.depth = BaseDepth + 1;

		// The overlay child is optional.
		if (transform.FindChild("Overlay") != null)
		{
			UISprite previewOverlay = transform.FindChild("Overlay").GetComponent<UISprite>();
			
			previewOverlay.depth = BaseDepth + 2;
		}
	}

	private void Update()
	{
	
	}
}
