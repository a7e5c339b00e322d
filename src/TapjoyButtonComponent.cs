using UnityEngine;

/// <summary>
/// The offer wall's button in the store lists: opens the Tapjoy offers for its currency.
/// </summary>
public class TapjoyButtonComponent : MonoBehaviour
{
	private TTStoreItemTag _category;

	public void Initialize(TTStoreItemTag category)
	{
		_category = category;
	}

	void OnClick()
	{
		if (AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}

		if (_category == TTStoreItemTag.cash)
		{
			TTOfferWallManager.ShowCashOfferWall();
		}
		else
		{
			TTOfferWallManager.ShowPremiumOfferWall();
		}
	}
}
