using UnityEngine;

/// <summary>
/// Dresses one horse model: the coat on Horse, the jockey's shirt, cap and face, and the saddle
/// cloth with the race number. Each piece is a renderer whose material takes the texture from
/// Resources/HorseTextures/&lt;kind&gt;/&lt;name&gt;.
/// </summary>
public class HorseTextureHelper : MonoBehaviour
{
	public GameObject Horse;
	public GameObject Shirt;
	public GameObject Cap;
	public GameObject JockeyFace;
	public GameObject Saddle;
	/// <summary>
	/// The barn front-end horse this model shows (see BarnHelpers); Refresh dresses it as that horse.
	/// </summary>
	public int frontEndIndex;

	string _horseTextureName;

	/// <summary>
	/// The coat last set by SetTextures or SetUserHorseTextures (previews do not count).
	/// </summary>
	public string GetHorseTextureName()
	{
		return _horseTextureName;
	}

	public void Refresh()
	{
		SetUserHorseTextures(BarnHelpers.GetHorseForFrontEndIndex(frontEndIndex), false);
	}

	/// <summary>
	/// Dresses the model as the horse: its coat, its jockey's colours and face, its number.
	/// </summary>
	public void SetUserHorseTextures(Horse horse, bool isReverse)
	{
		_horseTextureName = horse.horsecolor;
		Apply(Horse, GetCoatTexture(horse.horsecolor, horse.breed == "hybrid"));
		SetJockeyColor(horse.jockeycolor, false);
		Apply(JockeyFace, Helpers.instance.GetTexture("Jockey_Face", horse.jockeyskin));
		SetSaddle(horse.number, isReverse);
	}

	/// <summary>
	/// Dresses a generated horse and returns its coat: a premium breed drawn by rarity, or (randomCoat)
	/// any coat of the texture list. The shirt (or a random one) comes from the championship shirts
	/// when there is one of that name. The saddle cloth carries the number, the reverse-race one in a
	/// reverse race.
	/// </summary>
	public string SetTextures(int number = 1, bool randomCoat = true, string shirt = null, bool randomShirt = false, bool isChampionship = false, bool isPremium = false, bool isReverse = false)
	{
		HorseTextureManager textures = HorseTextureManager.Instance;
		if (isPremium)
		{
			_horseTextureName = PremiumHorseManager.Instance.GetRandomPremiumHorseTexture();
		}
		else if (randomCoat)
		{
			_horseTextureName = textures.horseTextures[Random.Range(0, textures.horseTextures.Count)].ToString();
		}
		Apply(Horse, GetCoatTexture(_horseTextureName, isPremium));
		if (randomShirt)
		{
			shirt = textures.shirtTextures[Random.Range(0, textures.shirtTextures.Count)].ToString();
		}
		if (shirt != null)
		{
			SetJockeyColor(shirt, isChampionship);
		}
		SetSaddle(number, isReverse);
		return _horseTextureName;
	}

	/// <summary>
	/// Shows a coat (a premium breed's with isPremium) without making it the horse's coat.
	/// </summary>
	public void PreviewHorseTexture(object textureName, bool isPremium = false)
	{
		Apply(Horse, GetCoatTexture(textureName.ToString(), isPremium));
	}

	/// <summary>
	/// A hybrid coat is a blend saved by HybridTextureManager, or else a premium breed's texture.
	/// </summary>
	static Texture GetCoatTexture(string name, bool isHybrid)
	{
		if (!isHybrid)
		{
			return Helpers.instance.GetTexture("Horse", name);
		}
		Texture blend = HybridTextureManager.Instance != null ? HybridTextureManager.Instance.GetHybridTexture(name) : null;
		return blend != null ? blend : Helpers.instance.GetTexture("Horse_Hybrid", name);
	}

	void SetJockeyColor(string shirt, bool isChampionship)
	{
		Texture shirtTexture = Helpers.instance.GetTexture("Shirt", shirt);
		Apply(Shirt, isChampionship ? Helpers.instance.GetTexture("ChampionshipShirt", shirt, shirtTexture) : shirtTexture);
		// Every shirt "Shirt_X" has its cap "Cap_X".
		Apply(Cap, Helpers.instance.GetTexture("Caps", shirt.Replace("Shirt_", "Cap_")));
	}

	void SetSaddle(int number, bool isReverse)
	{
		Apply(Saddle, Helpers.instance.GetTexture("Saddle_Cape", "Saddle_Cape_" + number + (isReverse ? "_Reverse" : "")));
	}

	static void Apply(GameObject piece, Texture texture)
	{
		piece.GetComponent<Renderer>().material.mainTexture = texture;
	}
}
