/*
 * Lets the player pick a horse texture, locked unless its IAP product id is in the user's
 * purchased list. An unlocked pick raises the static OnSelected event. A locked one opens a popup
 * whose button calls AttemptHorseColorUnlock by name; that starts a store purchase and, on
 * success, re-reads the lock state and raises the selection.
 */
using UnityEngine;

public class LockedHorseTextureButton : MonoBehaviour
{
	public delegate void SelectedHandler(LockedHorseTextureButton selector);

	public static event SelectedHandler OnSelected;

	public string IapProductID;
	public string ActualTextureName;
	public GameObject LockIcon;
	public UISprite ButtonSprite;

	private bool _isLocked;

	public static void RaiseSelected(LockedHorseTextureButton selector)
	{
		if (OnSelected != null)
		{
			OnSelected(selector);
		}
	}

	// Use this for initialization
	void Start()
	{
		Initialize();
	}

	private void Initialize()
	{
		_isLocked = !UserDataManager.Instance.userData.purchasedHorseTextures.Contains(IapProductID);
		LockIcon.SetActive(_isLocked);
	}

	public void OnColorSelected()
	{
		if (!_isLocked)
			RaiseSelected(this);
		else
		{
			PopupButton leftButton = new PopupButton("UNLOCK FOR $.99 USD", gameObject, "AttemptHorseColorUnlock", default(Color));
			LocalizedString headerString = iLoc.T("lblHorseColor");
			LocalizedString bodyString = iLoc.T("premiumHorseColorPurchase");
			ScreenManager.Instance.CreateFTUEPopup(headerString, bodyString, leftButton, true);
		}
	}

	public void AttemptHorseColorUnlock()
	{
		TTStoreItem item = TTStoreItemManager.Instance.GetTTStoreItemByProductId(IapProductID);

		if (item != null)
		{
			// Subscribed only for this attempt; OnPurchaseFinished removes it on the first result,
			// whether or not the purchase succeeded.
			ResourceManager.OnPurchaseFinished += OnPurchaseFinished;

			ResourceManager.Instance.ConfirmPurchase(item);
		}
		else
		{
			// An unknown product id never reaches the store and only shows an error popup.
			PopupButton leftButton = new PopupButton("OKAY", null, string.Empty, default(Color));
			LocalizedString horsecolorItemError = iLoc.T("Sorry, there was an error purchasing this color. You have not been charged.");
			ScreenManager.Instance.CreateMiniPopup(horsecolorItemError, leftButton);
		}
	}

	private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;

		if (wasSuccess)
		{
			// Re-reads the purchased list first so the lock icon hides before listeners get the
			// selection.
			Initialize();
			RaiseSelected(this);
		}
	}
}
