using UnityEngine;

/// <summary>
/// One upgrade category button of the upgrades screen, highlighted while its upgrade is selected.
/// UpgradeId is the button id the screen maps to a category ("Upgrade01" ...).
/// </summary>
public class UpgradeButton : MonoBehaviour
{
	public string UpgradeId;
	public GameObject SelectedHighlight;

	void Awake()
	{
		UpgradesScreenScript.OnUpgradeSelected += OnUpgradeSelected;
	}

	void OnDestroy()
	{
		UpgradesScreenScript.OnUpgradeSelected -= OnUpgradeSelected;
	}

	void OnUpgradeSelected(Upgrade upgrade, string buttonId)
	{
		SelectedHighlight.SetActive(buttonId == UpgradeId);
	}

	void OnClick()
	{
		GetComponentInParent<UpgradesScreenScript>().OnUpgradeClick(this);
	}
}
