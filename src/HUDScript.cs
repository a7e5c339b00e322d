using UnityEngine;

/// <summary>
/// The HUD over every screen: the player's cash, horseshoes and energy, the buttons that open the
/// shop, the mystery box crown bar, the sale button, and the back button (Escape goes back too while no popup is open).
/// </summary>
public class HUDScript : MonoBehaviour
{
	public static HUDScript Instance;

	public GameObject HUDContainer;
	public GameObject BackButton;
	public GameObject AddCashButton;
	public GameObject AddPremiumButton;
	public UILabel CashLabel;
	public UILabel PremiumLabel;
	public UILabel EnergyLabel;
	public UILabel EnergyTimeLabel;
	public MysteryBoxHudComponent CrownBar;
	public HudSaleButtonComponent SaleButton;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		DoHUDUpdate();
		InvokeRepeating("ShowEnergyRecharge", 0f, 1f);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && BackButton.activeInHierarchy && !ScreenManager.Instance.IsPopupActive)
		{
			ScreenManager.Instance.GoBack(true);
		}
	}

	public void DoHUDUpdate()
	{
		User user = UserDataManager.Instance.userData;
		CashLabel.text = user.cash.ToString("N0");
		PremiumLabel.text = user.premium.ToString("N0");
		EnergyLabel.text = user.energy.ToString();
		CrownBar.BoxRefresh();
		// The sale button hides itself while no sale is on.
		SaleButton.gameObject.SetActive(true);
		SaleButton.Refresh();
	}

	/// <summary>While energy is below its cap of 10, the time until the next point.</summary>
	void ShowEnergyRecharge()
	{
		bool isRecharging = UserDataManager.Instance.userData.energy < 10;
		EnergyTimeLabel.gameObject.SetActive(isRecharging);
		if (isRecharging)
		{
			EnergyTimeLabel.text = TimedEnergyManager.Instance.GetTimeStringUntilNextRecharge();
		}
	}

	public void ShowHUD()
	{
		HUDContainer.SetActive(true);
		DoHUDUpdate();
	}

	public void HideHUD()
	{
		HUDContainer.SetActive(false);
	}

	public void EnableBackButton()
	{
		BackButton.SetActive(true);
	}

	public void DisableBackButton()
	{
		BackButton.SetActive(false);
	}

	public void SetAddButtonVisibility(bool isVisible)
	{
		AddCashButton.SetActive(isVisible);
		AddPremiumButton.SetActive(isVisible);
	}

	void OnBackClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.GoBack();
	}

	void OnAddCashClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ShowBuyCashScreen();
	}

	void OnAddPremiumClicked()
	{
		AudioManager.instance.PlayButtonSound();
		ScreenManager.Instance.ShowBuyPremiumScreen();
	}
}
