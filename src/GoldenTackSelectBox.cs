/*
 * Shows one award item as a selectable box with lock state, equipped check, use count and meter
 * bar. Initialize reads this state from the award item manager and user data and is rerun after a
 * refill. OnRefillClicked checks for 50 premium currency and on success OnRefillPurchase deducts
 * it and tops the use count up to the maximum; OnToggle flips equipping.
 */
using UnityEngine;

public class GoldenTackSelectBox : MonoBehaviour
{
	public AwardItem MyAwardItem;
	public GameObject LockIcon;
	public GameObject CheckIcon;
	public UILabel TitleLabel;
	public UILabel UseCounts;
	public UISprite UseCountMeter;
	public GameObject RechargeButton;
	private bool _isLocked;
	private bool _isEquipped;
	/// <summary>
	/// Meter width in pixels at the maximum use count; the bar scales linearly from it.
	/// </summary>
	private float _useCountMeterFullWidth = 126;

	private void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		_isLocked = !AwardItemManager.IsAwardItemUnlocked(MyAwardItem);
		TitleLabel.text = iLoc.T(MyAwardItem.ToString());

		LockIcon.SetActive(_isLocked);

		RechargeButton.SetActive(!_isLocked);

		// never show bar or use count if they don't have it yet
		UseCountMeter.transform.parent.gameObject.SetActive(!_isLocked);

		CheckIcon.SetActive(false);
		UseCounts.text = string.Empty;

		// if they can use it
		if (!_isLocked)
		{
			_isEquipped = AwardItemManager.IsAwardItemEquipped(MyAwardItem);

			CheckIcon.SetActive(_isEquipped);

			UseCounts.text = UserDataManager.Instance.userData.GetUseCountsForAwardItem(MyAwardItem.ToString()).ToString();

			// With a maximum of 10 and 4 use counts the ratio is 0.4 and the bar becomes (int)(0.4
			// * 126) = 50 pixels, the cast truncating.
			float percentage = UserDataManager.Instance.userData.GetUseCountsForAwardItem(MyAwardItem.ToString())/(float)AwardItemManager.MAX_USE_COUNT;

			// resize bar based on percentage
			UseCountMeter.width = (int)(percentage * _useCountMeterFullWidth);
		}
	}

	public void OnRefillClicked()
	{
		ResourceManager.Instance.DoBalanceCheckWithCallbacks("premium", 50, iLoc.T(MyAwardItem.ToString()), OnRefillPurchase, true);
	}

	public void OnRefillPurchase()
	{
		ResourceManager.Instance.DeductCurrency("premium", 50, "refill", MyAwardItem.ToString());
		int currentUseCounts = UserDataManager.Instance.userData.GetUseCountsForAwardItem(MyAwardItem.ToString());
		// Passes only the gap to the maximum, so a box at 7 of 10 gets 3.
		int amountToAdd = AwardItemManager.MAX_USE_COUNT - currentUseCounts;

		UserDataManager.Instance.userData.UpdateAwardItemUseCount(MyAwardItem.ToString(), amountToAdd);

		Initialize();

		AudioManager.instance.PlayDingNeigh();

		UIUtils.PunchScale(gameObject, Vector3.zero, 0.3f, null);
	}

  /// <summary>
	/// Called when the selection box is tapped. This toggles the item and equips it.
  /// </summary>
	public void OnToggle()
	{
		if (_isLocked)
		{
      ScreenManager.Instance.CreateMiniPopup(iLoc.T("Unlock Golden Tack by competing in Race Season!"),
            new PopupButton(LocalizationKey.OKAY, this.gameObject),
            null);
		}
		else
		{
			// The flag toggles from the value Initialize read, and the check icon follows it
			// before the manager is updated.
			_isEquipped = !_isEquipped;

			CheckIcon.SetActive(_isEquipped);

			if (_isEquipped)
			{
				AwardItemManager.EquipAwardItem(MyAwardItem);
			}
			else
			{
				AwardItemManager.UnequipAwardItem(MyAwardItem);
			}

			// Called to let other tacks know that this one has been changed.
			AwardItemMaterial[] materialsToRefresh = FindObjectsOfType<AwardItemMaterial>();

			foreach (var itemMaterial in materialsToRefresh)
			{
				if (itemMaterial.Type == MyAwardItem)
				{
					itemMaterial.Refresh();
				}
			}
		}
	}
}
