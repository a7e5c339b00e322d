using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pops up the start the user made (set by the countdown) as the race begins, calls back once it is
/// in, and shrinks away again.
/// </summary>
public class StartStatusDisplayComponent : MonoBehaviour
{
	public UILabel StatusLabel;

	public void Initialize(Action onAnimatedIn)
	{
		switch (Helpers.instance._raceStartResult)
		{
		case Helpers.RaceStartResult.GOOD:
			StatusLabel.text = iLoc.T("GOOD START!");
			break;
		case Helpers.RaceStartResult.GREAT:
			StatusLabel.text = iLoc.T("GREAT START!");
			break;
		case Helpers.RaceStartResult.PERFECT:
			StatusLabel.text = iLoc.T("PERFECT START!");
			break;
		default:
			StatusLabel.text = iLoc.T("GO!");
			break;
		}

		transform.localScale = Vector3.zero;
		transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(() => onAnimatedIn());
		transform.DOScale(0f, 0.3f).SetDelay(2.5f);
	}
}
