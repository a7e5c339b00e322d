/*
 * Drives the in-race HUD. It shows the elapsed time and the horse's progress along the track
 * meter, and runs the tap-timed whip boost meter that grades each tap and passes a speed
 * multiplier to the user's horse. Awake resets the visuals and switches to gold art when award
 * items are equipped. Start finds the horse and measures the race length. The start display's
 * callback then reveals the whip button, wager and seasonal panels, and a delayed tutorial hint.
 * Update accumulates distance until the finish-line event sets isActive to false.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using DG.Tweening;

public class GameplayHudScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently woken HUD, so other code reaches it statically.
	/// </summary>
	public static GameplayHudScript Instance;

	public UILabel TimeElapsed;
	public StartStatusDisplayComponent StartDisplay;
	public TrackMeter Track;

	public Transform PauseButton;

	public Color GoldColor;
	public Color GoldColorShadow;

	[Header("Boost Mechanic")]
	public GameObject WhipButton;
	/// <summary>
	/// Awake may repoint these two fields to the golden sprites, so later code that toggles them
	/// works on whichever art is in use.
	/// </summary>
	public UISprite WhipButtonForeground;	
	public UISprite WhipButtonBackground;
	public UISprite GoldenWhipButtonForeground;	
	public UISprite GoldenWhipButtonBackground;
	public UILabel GoldBoostPercentageLabel;
	public GameObject WhipHelper;
	public GameObject BoostGuide;
	public GameObject BoostCursor;
	public UISprite BoostFrame;
	public UISprite SweetSpot;
	public UILabel BoostStatusLabel;
	public UISprite FullScaleBarBacking;
	public UILabel BoostLabel;

	[Header("Golden Saddle")]
	public GameObject GoldenSaddle;
	public UISprite StaminaFill;

	[Header("Wager")]
	public GameObject WagerContainer;
	public UILabel WagerAmount;
	public GameObject CashIcon;

	private float elapsed = 0f;
	private GameObject horse;
	private HorseController horseController;
	private float distToFinish;
	/// <summary>
	/// Path length summed frame to frame in Update, not straight-line distance from the start.
	/// </summary>
	private float distTraveled = 0f;
	private Vector3 _lastPos;
	/// <summary>
	/// Only ever set to true in this class, so once stamina runs out every later whip press just
	/// fails.
	/// </summary>
	private bool _outOfStamina = false;

	private bool _isWhipMoving = false;

	/// <summary>
	/// Blocks whip taps while the guide is opening or collapsing, so a tap can't start or grade a
	/// second whip mid-animation.
	/// </summary>
	private bool _doubleSecretCantClickProbation = false;

	/// <summary>
	/// Cleared when the finish line is crossed, which freezes the timer and the track meter.
	/// </summary>
	private bool isActive = true;

	[Header("Cameras")]
	public GameObject CameraHelper;

	[Header("Seasonal")]
	public GameObject SeasonalContainer;
	public GameObject TokenIcon;
	public UILabel TokenAmount;

	public Transform SpawnPosPerfectBoost, SpawnPosPerfectStart;
	public UISprite SpecialFlowerGraphic;

	private void Awake(){
		Instance = this;
		WhipButton.SetActive(false);
		BoostStatusLabel.text = string.Empty;
		FullScaleBarBacking.color = new Color(1f, 1f, 1f, 0f);
		BoostGuide.SetActive(false);
		PauseButton.localScale = Vector3.zero;

		if (UserDataManager.Instance._activeMission.type != "onlinestakes")
		{
			PauseButton.DOScale(1f, 0.4f).SetDelay(2f);
		}

        WagerContainer.SetActive(false);

		SeasonalContainer.SetActive(false);
		TokenAmount.text = "0";

		// Reset everything to the plain look first; the golden calls below then override only what
		// they change.
		HideGoldenElements();



		if (AwardItemManager.IsAwardItemEquipped(AwardItem.GOLDEN_WHIP))
		{
			UseGoldenBoostButton();
		}

		if (AwardItemManager.IsAwardItemEquipped(AwardItem.GOLDEN_SADDLE))
		{
			UseGoldenStaminaMeter();
		}
	}

	private void HideGoldenElements()
	{
		BoostLabel.color = Color.white;
		BoostLabel.effectStyle = UILabel.Effect.None;
		GoldenWhipButtonBackground.gameObject.SetActive(false);
		GoldenWhipButtonForeground.gameObject.SetActive(false);
		GoldBoostPercentageLabel.gameObject.SetActive(false);
		BoostCursor.GetComponent<UISprite>().color = Color.white;
		SweetSpot.color = Color.white;
		BoostFrame.color = Color.white;

		GoldenSaddle.SetActive(false);
		StaminaFill.color = new Color(1f, 1f, 1f, 0.7f);
	}

	private void UseGoldenBoostButton()
	{
		// Keep the plain sprites so they can be hidden after the fields are repointed to the
		// golden ones.
		UISprite plainForeground = WhipButtonForeground;
		UISprite plainBackground = WhipButtonBackground;

		WhipButtonForeground = GoldenWhipButtonForeground;
		WhipButtonBackground = GoldenWhipButtonBackground;
		WhipButtonForeground.gameObject.SetActive(true);
		WhipButtonBackground.gameObject.SetActive(true);

		plainForeground.gameObject.SetActive(false);
		plainBackground.gameObject.SetActive(false);


		GoldBoostPercentageLabel.gameObject.SetActive(true);

		BoostLabel.color = GoldColor;
		BoostLabel.effectStyle = UILabel.Effect.Shadow;
		BoostLabel.effectColor = GoldColorShadow;
		BoostCursor.GetComponent<UISprite>().color = GoldColor;
		SweetSpot.color = GoldColor;
		BoostFrame.color = GoldColor;



	}

	private void UseGoldenStaminaMeter()
	{
		GoldenSaddle.SetActive(true);
		StaminaFill.color = GoldColor;
	}

	private void HandleOnCameraSwiped()
	{
		Logger.Debug("Camera swipe found.");
		if (CameraHelper != null)
			CameraHelper.SetActive(false);

		// Unsubscribes after the first swipe, so the hint is hidden only once.
		GameplayCameraManager.OnCameraSwiped -= HandleOnCameraSwiped;
	}

	private void OnRaceStartTextAnimateIn() {
		// Runs as the start text animates in, passed to StartDisplay.Initialize in Start.
		WhipButton.SetActive(FTUEManager.Instance.IsWhipButtonActive());

		CheckToShowSeasonalContainer();

		// we want to show this as a player reads
		// but do it quickly so we get to the game
		Invoke("HideText", 3f);

		if (UserDataManager.Instance._activeMission.wager != null)
		{
			// Shown with grouping separators and no decimals, e.g. 12345.6 shows as "12,346".
			WagerAmount.text = UserDataManager.Instance._activeMission.GetWagerWinnings().ToString("#,0");
			WagerContainer.SetActive(true);
			// Loops forever (-1) to keep drawing attention to the cash icon.
			CashIcon.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1.5f, 10, 1f).SetLoops(-1, LoopType.Restart).SetDelay(1f);
		}
	}

	private void CheckToShowSeasonalContainer() {
		if (UserDataManager.Instance._activeMission.type == "seasonal" || UserDataManager.Instance._activeMission.type == "training") {
			SeasonalContainer.SetActive(true);
			SpecialFlowerGraphic.spriteName = TimedSeasonManager.GetSpriteNameFromRaceIndex(UserDataManager.Instance._activeMission.idx);
		}
	}

	/// <summary>
	/// Runs 3 seconds after the start text. In "ftue" missions it shows the camera swipe hint.
	/// Otherwise it shows the whip hint, but only if the whip hasn't been learned yet and the
	/// button is active. The whip is marked learned at once, so that hint appears at most once.
	/// </summary>
	private void HideText()
	{
		if (UserDataManager.Instance._activeMission.type == "ftue")
		{
			CameraHelper.SetActive(true);
			GameplayCameraManager.OnCameraSwiped += HandleOnCameraSwiped;
			Transform swipeSprite = CameraHelper.transform.FindChild("SwipeSprite");
			if (swipeSprite != null)
			{
				// 100 loops of 2 seconds each keep the swipe sprite moving for about 200 seconds
				// unless the helper is hidden earlier.
				swipeSprite.DOLocalMoveX(-250, 2f, false).SetEase(Ease.InOutSine).SetLoops(100, LoopType.Restart);
			}
		}
		else if (FTUEManager.Instance != null && !FTUEManager.Instance.HasLearnedWhipMechanic() && FTUEManager.Instance.IsWhipButtonActive())
		{
			WhipHelper.SetActive(true);
			FTUEManager.Instance.SetHasLearnedWhipMechanic();
		}
	}

	private void Start()
	{
		BoostGuide.SetActive(false);
		WhipHelper.SetActive(false);
		CameraHelper.SetActive(false);

		StartDisplay.Initialize(OnRaceStartTextAnimateIn);
		horse = GameObject.Find("UserHorseContainer");
		horseController = horse.GetComponent<HorseController>();
		// Lane waypoints for the user's lane; only full-length races use them below.
		Transform[] lanes = LaneManager.Instance.GetLaneTransformsFromLaneNumber(horseController.laneNumber);

		// Starts the travel tally from the horse's spot.
		_lastPos = horse.transform.position;
		
		Track.SetIsLongRace(false);
		float startDistToFinish = Mathf.Abs(Vector3.Distance (FinishLine.Instance.transform.position, horse.transform.position));
		// For full races this adds the distances between consecutive lane points, for i from 0 to
		// Length-3. For example, with 4 points that is segments 0–1 and 1–2. It then adds the
		// straight distance from the horse to the finish. Other races use only the straight
		// distance.
		if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL) {
			Track.SetIsLongRace(true);

			for(int i=0; i<lanes.Length-2; i++)
			{
				distToFinish += Mathf.Abs(Vector3.Distance(lanes[i+1].position, lanes[i].position));
			}
			
			distToFinish += startDistToFinish;
		}
		else
		{
			distToFinish = startDistToFinish;
		}

		FinishLine.OnFinishLineCrossed += HandleOnFinishLineCrossed;
	}

	private void HandleOnFinishLineCrossed(Horse winner)
	{
		FinishLine.OnFinishLineCrossed -= HandleOnFinishLineCrossed;
		isActive = false;
	}

	void StartWhipMovement()
	{
		_isWhipMoving = true;
		_doubleSecretCantClickProbation = false;

		// If the player never taps, the tween completes at Y=110 and the whip is graded there.
		// That is 52 above the perfect point, so it scores VERY LATE.
		BoostCursor.transform.DOLocalMoveY(110, FTUEManager.Instance.GetWhipTimerPerRegion(), false).SetEase(Ease.InOutQuad).OnComplete(DetermineWhipOutcome);
	}

	/// <summary>
	/// Grades the whip by where the cursor stopped, applies the boost, shows the result, and
	/// collapses the guide. It is called either by a tap or when the cursor tween finishes.
	/// </summary>
	void DetermineWhipOutcome()
	{
		// Set before the moving check so a tap that lands while the guide is collapsing is
		// ignored; it is cleared in the collapse callback at the end of this method.
		_doubleSecretCantClickProbation = true;

		if (_isWhipMoving)
		{
			_isWhipMoving = false;

			WhipHelper.SetActive(false);
			WhipButtonForeground.gameObject.SetActive(false);
			// Stops the cursor tween so it can't reach OnComplete and grade the same whip twice.
			BoostCursor.transform.DOKill();

			UIUtils.PunchScale(BoostCursor, new Vector3(0.15f, 0.15f, 0.15f), 0.3f);

			if (horseController._physics_cur_finish <= 0) {
				_outOfStamina = true;
			}

			float cursorY = BoostCursor.transform.localPosition.y;
			// 58 is the cursor Y treated as perfect. For example, stopping at Y=80 gives 22, which
			// falls in the LATE band with boost 0.7.
			float distFromPerfect = cursorY - 58;

			string status = string.Empty;
			float boost = 1.0f;
			Color statusColor = Color.white;


			// The checks run in order. Above 28 is VERY LATE, 20 to 28 is LATE, 3 to 20 is GOOD,
			// below -28 is VERY EARLY, -28 to -3 is EARLY, and -3 to 3 is PERFECT. The early side
			// has no GOOD band.
			if (distFromPerfect > 28f)
			{
				// BAD
				status = "VERY LATE";
				boost = 0.3f;
				statusColor = new Color(0.8f, 0.1f, 0.0f);

				AudioManager.instance.PlayWhipVeryBad();
			}
			else if (distFromPerfect > 20f)
			{
				// OK
				status = "LATE";
				boost = 0.7f;
				statusColor = new Color(0.8f, 0.8f, 0.0f);
				AudioManager.instance.PlayWhipBad();
			}
			else if (distFromPerfect > 3f)
			{
				status = "GOOD!";
				boost = 1.05f;
				statusColor = Color.green;
				AudioManager.instance.PlayWhipGood();

			}
			// did we miss the sweet spot?
			else if (distFromPerfect < -28f)
			{
				// BAD
				status = "VERY EARLY";
				boost = 0.3f;
				statusColor = new Color(0.8f, 0.1f, 0.0f);
				AudioManager.instance.PlayWhipVeryBad();
			}
			else if (distFromPerfect < -3f)
			{
				// OK
				status = "EARLY";
				boost = 0.7f;
				statusColor = new Color(0.8f, 0.8f, 0.0f);
				AudioManager.instance.PlayWhipBad();
			}
			// PERFECT
			else
			{
				status = "PERFECT!";
				boost = 1.2f;
				statusColor = Color.green;
				AudioManager.instance.PlayWhipPerfect();

				// Tokens are granted only for PERFECT results, and EarnTokens ignores mission
				// types other than seasonal and training.
				EarnTokens(1, SpawnPosPerfectBoost);
			}

			Logger.Debug("Active boost is " + distFromPerfect + " distfromperfect");
			horseController.UserHorseWhip(boost);
			
			BoostStatusLabel.color = statusColor;
			BoostStatusLabel.text = iLoc.T(status);

			FullScaleBarBacking.color = statusColor;

			// Both fades start together and take about one second, since alpha drops by frame
			// time.
			if (this.gameObject != null) {
				StartCoroutine(FadeText(BoostStatusLabel));
				StartCoroutine(FadeText(FullScaleBarBacking));
			}

			BoostStatusLabel.transform.DOLocalMoveY(535, 1.5f, false).OnComplete(delegate {
				BoostStatusLabel.text = string.Empty;
				BoostStatusLabel.transform.localPosition = new Vector3(-114, 455, 0);
			});

			// Waits 0.55 seconds so the result is visible, then collapses the guide. The callback
			// resets the cursor to its start at Y=-110 and re-enables tapping.
			BoostGuide.transform.DOScaleX(0f, 0.2f).SetDelay(0.55f).OnComplete(delegate {
				BoostCursor.transform.localPosition = new Vector3(0, -110, 0);
				WhipButtonForeground.gameObject.SetActive(true);
				_isWhipMoving = false;
				
				_doubleSecretCantClickProbation = false;
			});

		}
	}

	/// <summary>
	/// A tap either stops a moving cursor to grade it, or opens the guide and starts the cursor if
	/// stamina remains. Otherwise it only plays the fail sound.
	/// </summary>
	public void OnWhipButtonPressed()
	{
		if (_doubleSecretCantClickProbation)
			return;

		// need to stop in position to check result
		if (_isWhipMoving)
		{
			UIUtils.PunchScale(WhipButton, new Vector3(0.05f, 0.05f, 0.05f), 0.3f);
			DetermineWhipOutcome();
		}
		// get a move on
		else if (!_outOfStamina)
		{
			// Taps are ignored until the guide has opened and the cursor moves.
			_doubleSecretCantClickProbation = true;
			BoostGuide.SetActive(true);
			AudioManager.instance.PlayButtonSound();
			BoostGuide.transform.DOScaleX(1f, 0.15f).OnComplete(StartWhipMovement);
			UIUtils.PunchScale(WhipButton, new Vector3(0.2f, 0.2f, 0.2f), 0.2f);
		}
		else
		{
			WhipButtonForeground.gameObject.SetActive(false);
			AudioManager.instance.PlayWhipBad();
		}
	}


	/// <summary>
	/// Lowers alpha by elapsed frame time each frame, so a widget fades from 1 to 0 in about one
	/// second. It then forces alpha to exactly 0, since the last step can leave it slightly above
	/// zero.
	/// </summary>
	IEnumerator FadeText(UIWidget widget)
	{
		float alpha = 1f;
		Color origColor = widget.color;

		while (alpha > 0f && this.gameObject != null && widget.gameObject != null)
		{
			origColor.a = alpha;
			widget.color = origColor;

			alpha -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (this.gameObject != null) {
			origColor.a = 0;
			widget.color = origColor;
		}
	}

	void Update()
	{
		if (isActive && horse != null)
		{
			elapsed += Time.deltaTime;
			TimeElapsed.text = elapsed.ToString("N2");

			// Adds the movement since last frame, so distance along curves counts fully. The ratio
			// against distToFinish drives the track meter.
			distTraveled += Mathf.Abs(Vector3.Distance(horse.transform.position, _lastPos));
			_lastPos = horse.transform.position;
			
			float percTraveled = distTraveled / distToFinish;
			Track.UpdateTrackPosition(percTraveled);
		}
	}
	
	public float GetElapsedTime()
	{
		return elapsed;
	}

	public void OnPauseClicked() {
		InGameFlowManager.Instance.TogglePause();
	}

	public void OnCameraToggled(GameObject btn) {
		UIUtils.PunchScale(btn, new Vector3(), 0.3f);
		InGameCameraManager.Instance.ToggleCameras();
		if (InGameCameraManager.Instance.IsBroadcastMode()) {
			Track.SetViewLabel( iLoc.T("viewBroadcast") );
		}
		else {
			Track.SetViewLabel( iLoc.T("viewStandard") );
		}
	}

	/// <summary>
	/// Only seasonal and training missions award tokens. The reward adds to the mission's bonus
	/// count and the user's seasonal total right away, while the label updates only when the flying
	/// token arrives.
	/// </summary>
	private void EarnTokens(int numTokens, Transform spawnFrom)
	{
		if (UserDataManager.Instance._activeMission.type == "seasonal" || UserDataManager.Instance._activeMission.type == "training")
		{
			UserDataManager.Instance._activeMission.bonusTokensEarned += numTokens;
			UserDataManager.Instance.userData.seasonal = UserDataManager.Instance.userData.seasonal + numTokens;
			AudioManager.instance.PlayTokenSound();

			GameObject spawnToken = Instantiate(TokenIcon);
			spawnToken.transform.parent = this.transform;
			TTUtils.ResetToZero(spawnToken.transform);

			spawnToken.transform.position = spawnFrom.position;

			// Flipping X between 1 and -1 for 20 loops of 0.15 seconds gives the flying token a
			// spinning look.
			spawnToken
				.transform
				.DOScaleX(-1, 0.15f)
				.SetLoops(20, LoopType.Yoyo)
				.SetEase(Ease.Linear);

			// X and Y use different eases over the same 0.6 seconds, so the token travels on a
			// curve toward the counter icon.
			spawnToken
				.transform
				.DOMoveX(TokenIcon.transform.position.x, 0.6f)
				.SetEase(Ease.OutSine);
			spawnToken
				.transform
				.DOMoveY(TokenIcon.transform.position.y, 0.6f)
				.SetEase(Ease.InSine)
				.OnComplete(delegate ()
				{
					TokenIcon.transform
						.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 10, 1f)
						.SetLoops(3);

					TokenAmount.text = UserDataManager.Instance._activeMission.bonusTokensEarned.ToString();
					Destroy(spawnToken.gameObject);
				});
		}

	}

	/// <summary>
	/// On resume outside the editor this calls the pause toggle, so it flips the current pause
	/// state rather than always pausing.
	/// </summary>
	private void OnApplicationPause(bool paused) {
		if (!Application.isEditor && !paused) {
			OnPauseClicked();
		}
	}
}
