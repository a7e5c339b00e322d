/*
 * Shows the HUD state of the crown mystery box: a cooldown timer while the box is unavailable,
 * then a crown segment bar and, once raceCrowns reaches MysteryBoxManager.MAX_CROWNS, a claim
 * button and a looping pulse on the box sprite. BoxRefresh redraws the whole state. Update, about
 * once a second while visible, rewrites the countdown label and calls BoxRefresh once when the
 * countdown reaches zero. Clicks act only when AllowClicking is set.
 */
using UnityEngine;
using DG.Tweening;

public class MysteryBoxHudComponent : MonoBehaviour
{
	[Header("Mystery Box")]
	public SegmentBar MysteryBoxBar;
	public UISprite MysteryBoxSprite;

	[Header("Misc States")]
	public GameObject ClaimButton;
	public GameObject CooldownObj;
	public WaitTimer WaitTimerClock;
	public UILabel CooldownLabel;

	public bool AllowClicking;

	private bool _isClaiming;
	private bool _didLiveRefresh;
	private bool _isVisible = true;
	/// <summary>
	/// Starts at 1 so the first visible frame pushes the total past 1 and updates the label at
	/// once.
	/// </summary>
	private float _elapsed = 1f;

	public void SetIsVisible(bool isVisible)
	{
		_isVisible = isVisible;
	}

	void Awake()
	{
		ClaimButton.SetActive(false);
		MysteryBoxBar.SetActiveSegments(0, false);
		CooldownObj.SetActive(true);
	}

	public void BoxRefresh()
	{
		if (MysteryBoxManager.Instance != null && MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() > 0)
		{
			if (WaitTimerClock != null)
			{
				WaitTimerClock.gameObject.SetActive(true);
				if(AllowClicking) WaitTimerClock.PlayStaticTimer();
			}

			if (CooldownObj != null)
			{
				CooldownObj.SetActive(true);
			}

			if (ClaimButton != null)
			{
				ClaimButton.SetActive(false);
			}

			if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
			{
				MysteryBoxSprite.color = new Color(0.4f, 0.4f, 0.4f);
				MysteryBoxSprite.transform.DOKill();
				MysteryBoxSprite.transform.localScale = Vector3.one;
			}

			// Cleared during cooldown so Update refreshes again when this cooldown runs out.
			_didLiveRefresh = false;

		}
		else
		{
			if (WaitTimerClock != null)
			{
				WaitTimerClock.gameObject.SetActive(false);
			}

			if (CooldownObj != null)
			{
				CooldownObj.SetActive(false);
			}

			if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
			{
				MysteryBoxSprite.color = Color.white;
			}

			if (AllowClicking)
			{
				int raceCrowns = UserDataManager.Instance.userData.raceCrowns;
				if (MysteryBoxBar != null) MysteryBoxBar.SetActiveSegments(raceCrowns, false);
				if (raceCrowns >= MysteryBoxManager.MAX_CROWNS)
				{
					ClaimButton.SetActive(true);
					// The flag keeps repeated refreshes from stacking another endless yoyo scale
					// tween on the sprite.
					if (!_isClaiming)
					{
						_isClaiming = true;
						if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
						{
							MysteryBoxSprite.transform.DOScale(Vector3.one * 1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
						}
					}
				}
				else
				{
					_isClaiming = false;
					if (MysteryBoxSprite != null && MysteryBoxSprite.transform != null)
					{
						MysteryBoxSprite.transform.DOKill();
						MysteryBoxSprite.transform.localScale = Vector3.one;
					}
				}
			}
		}
	}
	void Update()
	{
		if (_isVisible)
		{
			_elapsed += Time.deltaTime;
			// Acts once _elapsed passes one second and then resets it; at 60 fps that is about
			// every 61 frames.
			if (this != null && gameObject != null && _elapsed > 1f)
			{
				_elapsed = 0f;
				int timeUntilCrownAvail = MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable();
				if (timeUntilCrownAvail > 0)
				{
					if (!AllowClicking)
					{
						CooldownLabel.text = iLoc.T("availableIn", new iLocHash(new[] { "time", UIUtils.GetTimeStringFromSecs(timeUntilCrownAvail) }));
					}
					else
					{
						CooldownLabel.text = UIUtils.GetTimeStringFromSecs(timeUntilCrownAvail);
					}
				}
				// If this is live since pause, refresh as well!
				else if (!_didLiveRefresh)
				{
					_didLiveRefresh = true;
					BoxRefresh();
				}
			}
		}
	}
    
	public void OnMysteryBoxHudClicked()
	{
		if (AllowClicking)
		{
			// Claiming needs both the pulse state set by BoxRefresh and a finished cooldown; any
			// other click offers the speed-up popup.
			if (_isClaiming && MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() <= 0)
			{
				_isClaiming = false;
				MysteryBox box = MysteryBoxManager.Instance.GetBoxFromClass(MysteryBoxManager.Instance.GetHudMysteryBoxLevel());
				box.IsCrownBox = true;
				ScreenManager.Instance.CreateMysteryBoxPopup(box);
			}
			else
			{
				ScreenManager.Instance.CreateMysteryBoxSpeedupPopup();	
			}
		}
	}
}
