/*
 * Shows one race's prize box: highlighted and tappable when clickable, replaced by a claimed mark
 * once claimed, with an optional count badge. A tap passes the race index, as a string, to the
 * callback once and then blocks taps until SetData runs again.
 */
using System;
using UnityEngine;

public class MysteryBoxPrizeMarkerComponent : MonoBehaviour
{
	public GameObject Highlight;
	public GameObject Claimed;
	public GameObject BoxIcon;

	public GameObject CountHolder;
	public UILabel CountLabel;

	private string _raceIndexString;
	private bool _isClickable;
	private Action<string> _onClickedAction;

	void Awake()
	{
		Highlight.SetActive(false);
		Claimed.SetActive(false);
		BoxIcon.SetActive(true);
	}

	public void SetData(int idx, bool isClickable, Action<string> onClicked, bool isClaimed, int index = -1)
	{
		Highlight.SetActive(isClickable);
		_raceIndexString = idx.ToString();
		_isClickable = isClickable;
		_onClickedAction = onClicked;

		Claimed.SetActive(isClaimed);
		BoxIcon.SetActive(!isClaimed);

		CountHolder.SetActive(!isClaimed);
		// An index of -1 hides the count badge even for an unclaimed box.
		CountLabel.text = index.ToString();
		if (index == -1)
		{
			CountHolder.SetActive(false);
		}
	}

	public void OnTapped()
	{
		if (_isClickable && _onClickedAction != null)
		{
			// Cleared before the callback so a second tap during it does nothing.
			_isClickable = false;
			Highlight.SetActive(false);
			_onClickedAction(_raceIndexString);
		}
	}
}
