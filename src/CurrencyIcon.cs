using UnityEngine;

/// <summary>
/// The icon of a currency, drawn on this object's sprite.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class CurrencyIcon : MonoBehaviour
{
	public void SetIconFromCollectibleType(CollectibleType type)
	{
		string spriteName = Helpers.IconCashSpriteName;
		if (type == CollectibleType.Premium)
		{
			spriteName = Helpers.IconHorseshoesSpriteName;
		}
		else if (type == CollectibleType.Seasonal)
		{
			spriteName = "TokenIcon";
		}

		GetComponent<UISprite>().spriteName = spriteName;
	}
}
