using UnityEngine;

/// <summary>
/// The barn's hybrid horse, previewing a hybrid coat: texture one (the parent's coat) blended with
/// texture two (a premium breed) under a tint. The body material holds both textures and the tint;
/// the blend amount is kept for the coat HybridTextureManager saves.
/// </summary>
public class HybridHorseHelper : MonoBehaviour
{
	public Renderer Body;

	Texture2D _textureOne;
	Texture2D _textureTwo;
	string _textureOneName;
	string _textureTwoName;
	Color _color = Color.white;
	float _blendAmount = 1f;

	public void SetTextures(Texture2D textureOne, Texture2D textureTwo, string textureOneName, string textureTwoName)
	{
		_textureOne = textureOne;
		_textureOneName = textureOneName;
		SetSecondTexture(textureTwo, textureTwoName);
	}

	public void SetSecondTexture(Texture2D textureTwo, string textureTwoName)
	{
		_textureTwo = textureTwo;
		_textureTwoName = textureTwoName;
		UpdateMaterial();
	}

	public void SetColor(Color color)
	{
		_color = color;
		UpdateMaterial();
	}

	public void SetBlendAmount(float blendAmount)
	{
		_blendAmount = blendAmount;
	}

	public Texture2D GetTextureOne() { return _textureOne; }
	public Texture2D GetTextureTwo() { return _textureTwo; }
	public string GetTextureOneName() { return _textureOneName; }
	public string GetTextureTwoName() { return _textureTwoName; }
	public Color GetColor() { return _color; }
	public float GetBlendAmount() { return _blendAmount; }

	void UpdateMaterial()
	{
		Material material = Body.material;
		material.mainTexture = _textureOne;
		material.SetTexture("_BlendTex", _textureTwo);
		material.color = _color;
	}
}
