/*
 * Shows a countdown to the next crown mystery box, then offers either a claim button or the number
 * of crowns still needed. Update calls OnTick once a second, and OnTick asks MysteryBoxManager how
 * many seconds remain. While time remains, the popup shows the countdown, a bar scaled to a full
 * day and, when ads are enabled, an ad button whose success cuts the timer by an hour.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class MysteryBoxSpeedupPopup : TTPopupBase
{
	public GameObject WatchAdButton;
	public GameObject ClaimButton;

	[Header("Countdown things")]
	public GameObject CountdownObjects;
	public WaitTimer WaitTimerClock;
	public UISprite CountdownBarSprite;
	public UILabel CountdownLabel;

	[Header("Crowns Remaining")]
	public GameObject CrownsRemainingObjects;
	public SegmentBar MysteryBoxBar;
	public UILabel CrownsRemainLabel;

	/// <summary>
	/// Starting at 1 makes the first Update tick right away instead of after a second.
	/// </summary>
	private float _elapsed = 1f;
	private float _origCountdownBarWidth = 948f;
	private bool _isCountingDown = true;
	/// <summary>
	/// Starts true, so a box that is already available when the popup opens still runs the
	/// completion branch on the first tick; after that it stays false.
	/// </summary>
	private bool _wasCountingDown = true;

	void Awake()
	{
		PopupInit();
		WaitTimerClock.PlayStaticTimer();

		CountdownObjects.SetActive(false);	// initialize to off, will check to see if we should receive the ad announcement later
		WatchAdButton.SetActive(false);
		ClaimButton.SetActive(false);

		// Segments go from right to left
		MysteryBoxBar.SetActiveSegments(UserDataManager.Instance.userData.raceCrowns, false);

		// Shows the crowns still needed, e.g. holding 2 against a maximum of 5 shows 3.
		CrownsRemainLabel.text = (MysteryBoxManager.MAX_CROWNS - UserDataManager.Instance.userData.raceCrowns).ToString();

		CrownsRemainingObjects.SetActive(false);
	}

	public override void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed >= 1)
		{
			_elapsed = 0;
			OnTick();
		}

		base.Update();
	}

	void OnTick()
	{
		int seconds = MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable();

		// Update timers
		if (seconds > 0)
		{
			_isCountingDown = true;
		}
		else
		{
			_isCountingDown = false;
		}

		// Runs once, on the first tick that finds no seconds left.
		if (_wasCountingDown && !_isCountingDown)
		{
			_wasCountingDown = false;

			// turn off things not available anymore
			WatchAdButton.SetActive(false);
			CountdownLabel.text = iLoc.T("COMPLETE");

			CountdownObjects.SetActive(false);

			// Just warned the crown collection, go check the status
			if (UserDataManager.Instance.userData.raceCrowns >= MysteryBoxManager.MAX_CROWNS)
			{   // We have available crowns, show the complete/claim box button
				ClaimButton.SetActive(true);
			}
			else
			{
				ClaimButton.SetActive(false);
				CrownsRemainingObjects.SetActive(true);
			}
		}
		else if (_isCountingDown)
		{
			// Keep timer updating until hit 
			CountdownObjects.SetActive(true);
			CountdownLabel.text = iLoc.T("availableIn", new iLocHash(new string[] { "time", UIUtils.GetTimeStringFromSecs(seconds) }));
			// Scales the bar by the seconds left across one day of seconds, up to its full width
			// of 948.
			CountdownBarSprite.width = Mathf.FloorToInt(TTUtils.MapRange(seconds, 0, TTConstants.SECONDS_PER_DAY, 0, _origCountdownBarWidth));

			ClaimButton.SetActive(false);

			if (TTRuntime.Instance.Variables.enableAdsForMysteryBox)
			{
				WatchAdButton.SetActive(true);
			}
			else
			{
				WatchAdButton.SetActive(false);
			}
		}
	}

	public void OnWatchAdPressed()
	{
		AdManager.Instance.ShowVideoAd(OnAdCompleted, 1, "MysteryBoxSpeedup");
	}

	public void OnBoxClaimPressed()
	{
		MysteryBox mbox = MysteryBoxManager.Instance.GetBoxFromClass(MysteryBoxManager.Instance.GetHudMysteryBoxLevel());
		mbox.IsCrownBox = true;
		ScreenManager.Instance.CreateMysteryBoxPopup(mbox);
	}

	public void OnAdCompleted(bool success)
	{
		if (success)
		{
			PopupButton okayBtn = new PopupButton("OKAY", gameObject, string.Empty, Color.clear);
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("crateTimeReducedOneHour"), okayBtn);
			// 3600 seconds is the one hour promised by the message shown above.
			MysteryBoxManager.Instance.ReduceMysteryBoxTimer(3600);

			TTAnalyticsManager.Instance.TrackCustomEvent("mysterybox-speedup", 1);
		}
	}

	void OnCloseClicked()
	{
		if(AudioManager.instance != null)
			AudioManager.instance.PlayButtonSound();

		HidePopup();
	}

	void HidePopup()
	{
		// Slides the popup down to y = -700 over 0.5 s and closes it only once the slide
		// completes.
		transform.DOLocalMoveY(-700, 0.5f)
			.SetEase(Ease.OutExpo)
			.OnComplete(OnPopupHidden);
	}

	void OnPopupHidden()
	{
		ClosePopup();
	}
}
