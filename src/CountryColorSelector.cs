using UnityEngine;

/// <summary>
/// A country silk in the team colour picker. The silk is won with the championship of the
/// country's region (one country per tier, in CountryEnum order) and stays locked until then; a tap
/// on an unlocked one raises OnSelected.
/// </summary>
public class CountryColorSelector : MonoBehaviour
{
	public delegate void SelectedHandler(CountryColorSelector selector);
	public static event SelectedHandler OnSelected;

	public CountryEnum Country;
	public UISprite CountryIcon;
	public GameObject LockIcon;

	bool _isLocked;

	void Start()
	{
		_isLocked = !RegionDataManager.Instance.DidCompleteChampionshipInRegion((int)Country + 1);
		LockIcon.SetActive(_isLocked);
	}

	void OnClick()
	{
		if (!_isLocked && OnSelected != null)
		{
			OnSelected(this);
		}
	}
}
