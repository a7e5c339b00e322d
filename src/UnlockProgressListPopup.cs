using UnityEngine;

/// <summary>
/// The stable's unlock progress popup. One panel lists every premium breed with its lock, the other
/// every region's jockey silk, locked until that region's championship is won.
/// </summary>
public class UnlockProgressListPopup : MonoBehaviour
{
	public GameObject BreedingPanel;
	public GameObject JockeySilkPanel;

	[Header("Templates")]
	public HorseSkinSwatch BreedingPatternTemplate;
	public JockeySilkUnlockStatus JockeySilkTemplate;

	/// <summary>
	/// Fills both lists from clones of the templates, which are then hidden.
	/// </summary>
	public void SetData()
	{
		foreach (PremiumHorse premiumHorse in PremiumHorseManager.Instance.GetPremiumHorses())
		{
			AddEntry(BreedingPatternTemplate, BreedingPanel).SetData(premiumHorse);
		}
		for (int region = 1; region <= RegionDataManager.Instance.MAX_REGIONS; region++)
		{
			JockeySilkUnlockStatus silk = AddEntry(JockeySilkTemplate, JockeySilkPanel);
			silk.SetName(region);
			silk.SetImage(region);
			silk.SetLocked(!RegionDataManager.Instance.DidCompleteChampionshipInRegion(region));
		}
		BreedingPatternTemplate.gameObject.SetActive(false);
		JockeySilkTemplate.gameObject.SetActive(false);
	}

	static T AddEntry<T>(T template, GameObject panel) where T : Component
	{
		T entry = Instantiate(template);
		entry.transform.SetParent(panel.transform);
		entry.transform.localScale = Vector3.one;
		return entry;
	}

	public void ShowBreedingPanel()
	{
		BreedingPanel.SetActive(true);
		JockeySilkPanel.SetActive(false);
	}

	public void ShowJockeySilkPanel()
	{
		BreedingPanel.SetActive(false);
		JockeySilkPanel.SetActive(true);
	}

	public void OnCloseButtonPressed()
	{
		AudioManager.instance.PlayButtonSound();
		gameObject.SetActive(false);
	}
}
