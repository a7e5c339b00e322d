/*
 * Shows a race-result row's crown award and flies the won crowns into the mystery box segment bar.
 * Awake dims all three crowns and reads the user's current race crowns as the starting segment
 * count. SetData must run after Awake: it attaches the row under a transform and, when the crown
 * box is available and the place is at most 3, grants crowns and starts a delayed slide-in. When
 * the slide-in finishes, the pulse coroutine runs and chains into the move coroutine. Each landed
 * crown raises the shared segment count, clamped to MysteryBoxManager.MAX_CROWNS, and redraws the
 * bar.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UserResultRowHighlight : MonoBehaviour 
{
	public Transform 	Container;
	public GameObject 	OutlineGroup;
	public GameObject 	ResultContainer;
	public UISprite  	CrownOne;
	public UISprite  	CrownTwo;
	public UISprite  	CrownThree;
	public UILabel  	ResultLabel;

	private SegmentBar 	_targetSegmentBar;
	private int			_userPlace;
	private int 		_numSegments;
	
	public UISprite PlaceBG;
	public UISprite PlaceBevel;
	public UISprite CrownBG;

	// Use this for initialization
	void Awake () 
	{
		CrownOne.alpha = 0.1f;
		CrownTwo.alpha = 0.1f;
		CrownThree.alpha = 0.1f;
		ResultLabel.text = string.Empty;
		ResultContainer.SetActive(false);
		// This is read before SetData grants any crowns, so the bar first shows the pre-award
		// count and then gains one segment per landed crown.
		_numSegments = UserDataManager.Instance.userData.raceCrowns;
	}

	public void SetData (int userPlace, Transform toAttach, MysteryBoxHudComponent mysteryBox)
	{
		mysteryBox.BoxRefresh();
		_targetSegmentBar = mysteryBox.MysteryBoxBar;
		_targetSegmentBar.SetActiveSegments(_numSegments, true);
		_userPlace = userPlace;
		transform.parent = toAttach;
		transform.localPosition = Vector3.zero;

		int crownsToAdd = 0;
		// The number of crowns is 4 minus the place: place 3 gives 1 (CrownThree), place 2 gives 2
		// (CrownThree and CrownTwo), place 1 gives all 3. Any other place that passes this check
		// leaves crownsToAdd at 0.
		if (MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() < 0 && userPlace <= 3)
		{
			if (userPlace == 3)
			{
				crownsToAdd = 1;
				CrownThree.alpha = 1f;
				ResultLabel.text = iLoc.T((LocalizationKey)"SHOW").ToString() + "!";
			}
			if (userPlace == 2)
			{
				crownsToAdd = 2;
				CrownThree.alpha = 1f;
				CrownTwo.alpha = 1f;
				ResultLabel.text = iLoc.T((LocalizationKey)"PLACE").ToString() + "!";
			}
			if (userPlace == 1)
			{
				crownsToAdd = 3;
				CrownThree.alpha = 1f;
				CrownTwo.alpha = 1f;
				CrownOne.alpha = 1f;
				ResultLabel.text = iLoc.T((LocalizationKey)"WIN").ToString() + "!";
			}

			ResourceManager.Instance.AddCrowns(crownsToAdd, ResourceManager.Category.RaceCrowns, string.Empty);
			Container.gameObject.SetActive(true);
			ResultContainer.SetActive(true);

			// The slide waits 3 s, plays a whoosh when it starts, and runs OnAnimatedIn when it
			// finishes.
			ResultContainer.transform.DOLocalMoveX(0,0.2f).SetEase(Ease.Linear).OnComplete(OnAnimatedIn).SetDelay(3f).OnStart(OnSequenceBegin);
		}
	}

	public void SetDepth(int baseDepth)
	{
		// Place art sits above baseDepth (+16, +17); crowns and label sit just below it, over
		// CrownBG at -6.
		if(PlaceBG)
			PlaceBG.depth = baseDepth + 16;
		
		if (PlaceBevel)
			PlaceBevel.depth = baseDepth + 17;

		if (CrownBG)
			CrownBG.depth = baseDepth - 6;

			// These four depths are set no matter whether the CrownBG check passed.
			CrownOne.depth = baseDepth - 5;
			CrownTwo.depth = baseDepth - 5;
			CrownThree.depth = baseDepth - 5;
			ResultLabel.depth = baseDepth -5;
	}

	void OnSequenceBegin ()
	{
		AudioManager.instance.PlayWhooshSound();
	}

	void OnAnimatedIn ()
	{
		AudioManager.instance.PlayPopupOpen();
		StartCoroutine(DoCrownPulseAnimation());
	}

	/// <summary>
	/// Pulses each lit crown from CrownThree upward, 0.3 s apart, then starts the move. The
	/// this/gameObject checks use Unity's destroyed-object null test, so the chain stops if the row
	/// is destroyed during a wait.
	/// </summary>
	IEnumerator DoCrownPulseAnimation ()
	{
		Vector3 punch = new Vector3(0.3f, 0.3f, 0.3f);
		if (_userPlace == 3)
		{
			UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
			yield return new WaitForSeconds(0.3f);
		}
		else if (_userPlace == 2)
		{
			if (this != null && gameObject != null)
			{
				UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
				yield return new WaitForSeconds(0.3f);
			}
			if (this != null && gameObject != null)
			{
				UIUtils.PunchScale(CrownTwo.gameObject, punch, 0.3f);
				yield return new WaitForSeconds(0.3f);
			}
		}
		else if (_userPlace == 1)
		{
			if (this != null && gameObject != null)
			{
				UIUtils.PunchScale(CrownThree.gameObject, punch, 0.3f);
				yield return new WaitForSeconds(0.3f);
			}
			if (this != null && gameObject != null)
			{
				UIUtils.PunchScale(CrownTwo.gameObject, punch, 0.3f);
				yield return new WaitForSeconds(0.3f);
			}
			if (this != null && gameObject != null)
			{
				UIUtils.PunchScale(CrownOne.gameObject, punch, 0.3f);
				yield return new WaitForSeconds(0.3f);
			}
		}
		if (this != null && gameObject != null)
		{
			StartCoroutine(DoCrownMoveAnimation());
		}
	}

	void PlayCrownSounds ()
	{
		// This passes the crown count for the place: place 1 gives 3 and place 3 gives 1.
		AudioManager.instance.PlayCrownSound(4 - _userPlace);
	}

	/// <summary>
	/// Each won crown flies to the segment bar's next inactive segment. The delays are 1.3 s, 0.6 s
	/// and 0.15 s, so CrownOne starts first and CrownThree starts last.
	/// </summary>
	IEnumerator DoCrownMoveAnimation ()
	{
		if (this != null && gameObject != null)
		{
			if (_userPlace <= 3)
			{
				CrownThree.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.65f).SetEase(Ease.InSine).SetDelay(1.3f).OnComplete(() => { OnCrownMoveFinish(CrownThree); });
				// Tweening the scale to its current value changes nothing visible; it is only a
				// 0.65 s timer that plays the crown sound.
				transform.DOScale(transform.localScale.x, 0.65f).OnComplete(PlayCrownSounds);
			}
			if (_userPlace <= 2 && this != null && gameObject != null)
			{
				CrownTwo.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.55f).SetEase(Ease.InSine).SetDelay(0.6f).OnComplete(() => { OnCrownMoveFinish(CrownTwo); });
			}
			if (_userPlace == 1 && this != null && gameObject != null)
			{
				CrownOne.transform.DOMove(_targetSegmentBar.GetNextInactiveSegment().position, 0.45f).SetEase(Ease.InSine).SetDelay(0.15f).OnComplete(() => { OnCrownMoveFinish(CrownOne); });
			}
		}
		yield return null;
	}

	void OnCrownMoveFinish (UISprite crown)
	{
		crown.gameObject.SetActive(false);
		// The clamp keeps repeated landings from pushing the bar past its segment count.
		_numSegments = Mathf.Clamp(_numSegments + 1, 0, MysteryBoxManager.MAX_CROWNS);
		_targetSegmentBar.SetActiveSegments(_numSegments, true);
	}

	public void HideCrowns ()
	{
		CrownOne.alpha = 0;
		CrownTwo.alpha = 0;
		CrownThree.alpha = 0;
	}
}
