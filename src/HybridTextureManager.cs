using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using RenmeTec;

// This class combines two textures into one and caches the result
public class HybridTextureManager : MonoBehaviour 
{
    public static HybridTextureManager Instance;

    /// <summary>
    /// Blended textures keyed by horse colour; rebuilt from scratch in Awake.
    /// </summary>
    private Dictionary<string, Texture2D> _hybridTextures;

	/// <summary>
	/// Holds only the first 10 blended textures; later ones are counted but not stored here.
	/// </summary>
	public Texture2D[] blendedTextures = new Texture2D[10];
	int blendedTextureCount = 0;
	private void Awake()
	{
		Instance = this;
		RegenerateTextures();
	}

    public Texture2D GetHybridTexture(string filename)
    {
        Texture2D target = null;

        if (_hybridTextures != null && _hybridTextures.Count > 0)
        {
            if(_hybridTextures.ContainsKey(filename))
            {
                target = _hybridTextures[filename];
            }
        }
		return target;
    }
	
	private void RegenerateTextures()
	{
		_hybridTextures = new Dictionary<string, Texture2D>();
		// Starts at tier 1 and stops before MAX_REGIONS.
		for(int i=1; i<RegionDataManager.Instance.MAX_REGIONS; i++) //go through every region to ensure we've cached all necessary textures
		{
			Horse horse = UserHorseManager.GetHorseByTier(i);
			
			if(horse != null && horse.lifeStage != Horse.LifeStage.UNBORN) //ignore unowned horses and eggs
			{
				if(horse.breed == "hybrid")
				{
					string horseDir = Path.Combine("HorseTextures", "Horse");//Resources/HorseTextures/Horse/
					string hybridDir = Path.Combine("HorseTextures", "Horse_Hybrid");//Resources/HorseTextures/Horse_Hybrid
					Texture2D texOne = AssetLoader.Load<Texture2D>(Path.Combine(horseDir, horse.hybridtextureone));
					Texture2D texTwo = AssetLoader.Load<Texture2D>(Path.Combine(horseDir, horse.hybridtexturetwo));
					
					
					//Re existing users don't have key of file named _jockcolor on cdn, we need to check on our local machine
					
					if( texOne == null )
					{ //check inside Horse_Hybrid folder
						texOne = AssetLoader.Load<Texture2D>(Path.Combine(hybridDir, horse.hybridtextureone));
						if(texOne == null)
						{
							texOne = GetHybridTexture(horse.hybridtextureone);//check to see if it's in the dictionary yet
							if(texOne == null)
							{
								texOne = AssetLoader.Load<Texture2D>(Path.Combine(hybridDir, horse.horsecolor));
								if( texOne == null )
								{ //if for some reason that still hasn't worked, just display a placeholder
									
									texOne = AssetLoader.Load<Texture2D>("placeholdertexture");
								}
							}
						}
					}
					// The overlay has no placeholder step; if it stays null, AlphaBlend returns
					// the base texture unblended.
					if( texTwo == null )
					{
						texTwo = AssetLoader.Load<Texture2D>(Path.Combine(hybridDir,  horse.hybridtexturetwo));
						if(texTwo == null)
						{
							texTwo = GetHybridTexture(horse.hybridtexturetwo);//check to see if it's in the dictionary yet.
						}
					}
					
					
					SaveHybridTexture(texOne, texTwo, horse.hybridColorMod, horse.hybridblendamount, horse.horsecolor);
				}
			}
		}
	}
	
    /// <summary>
    /// Per pixel: (top*blend + bottom*(1-blend)) * colorMod * 0.72. With blend 0.25, three quarters
    /// comes from the bottom. Sizes must match or it throws.
    /// </summary>
    private Texture2D AlphaBlend (Texture2D bottom, Texture2D top, Color colorMod, float blend)
    {
		Texture2D result = new Texture2D(bottom.width, bottom.height);
		if(top == null)
		{
			// Returns the input texture itself, not a copy, so the cache shares it with its
			// source.
			result = bottom;
			return result;
		}
        if(bottom.width != top.width || bottom.height != top.height)
        {
            throw new System.InvalidOperationException("AlphaBlend only works with two equal sized images");
        }
        Color[] pixelsTop = top.GetPixels();
        Color[] pixelsBot = bottom.GetPixels();
        int len = pixelsBot.Length;

        Color[] finalColors = new Color[len];
        for(int i=0;i<len;i++)
        {
			Color botPixel = pixelsBot[i];
			Color topPix = pixelsTop[i];

			float botAmt = 1.0f - blend;
			float topAmt = blend;
			              
			Color answer = (topPix * topAmt + botPixel * botAmt) * colorMod * new Color(0.72f,0.72f,0.72f);
			
            finalColors[i] = answer;
        }
		result.SetPixels(finalColors);
        result.Apply();
		return result;
    }
	
	
	// Take two textures and combine them into one, caching the result
	// texOne - Main Texture, ou will fall back to this when no pixels are being overlaid from TextTwo.
	// texTwo - Overlaid texture, up to blendAmt percent of the pixels will be a blend from both textures.
	// fileName - The key the combined texture is cached under
	public Texture2D SaveHybridTexture(Texture2D texOne, Texture2D texTwo, Color color, float blendAmt, string fileName)
	{		
		Texture2D texture = AlphaBlend(texOne, texTwo, color, blendAmt);

        // Replaces any earlier entry, so the latest blend for a name wins.
        if (_hybridTextures.ContainsKey(fileName))
        {
            _hybridTextures.Remove(fileName);
        }
        _hybridTextures.Add(fileName, texture);
		if (blendedTextureCount < blendedTextures.Length)
		{
			blendedTextures[blendedTextureCount] = texture;
		}
		blendedTextureCount++;
		return texture;
	}
}
