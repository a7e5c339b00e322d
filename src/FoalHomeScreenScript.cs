/*
 * Runs the foal training screen. On Awake it loads the user's foal and runs the adult check, which
 * waits two frames before it reads the foal. If the foal is ready, the check shows the finalize
 * button; otherwise it shows the training buttons and starts a countdown coroutine that refreshes
 * the grow-up timer bar about every 0.9 seconds. Clicking a training button opens a popup whose
 * content depends on the activity's state, and the popup's start and speed-up buttons call the
 * training manager, with speed-ups paid in premium currency. A rewarded ad cuts an hour from the
 * foal's adult time, and the training event handlers are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class FoalHomeScreenScript : MonoBehaviour {
	#region INSPECTOR
	[Header("Poppit")] 
	public GameObject PoppitContainer;
	public GameObject Poppit;
	public Transform PoppitBackingArrow;
	public UILabel PoppitTitle;
	public UILabel PoppitSubtitle;
	public UILabel PoppitAttributeLabel;
	public GameObject StartTrainingButton;
	public UILabel TrainingButtonTimeLabel;
	public GameObject SpeedUpButton;
	public UILabel SpeedUpButtonCostLabel;

	[Header("Training")] 
	public TrainingButton[] TrainingButtons;
    public UILabel TimeRemainingLeftLabel;
    public UILabel TimeRemainingRightLabel;
    public UISprite TimeRemainingStatusIcon;
    public Transform LeftMostPoint;
    public Transform RightMostPoint;
    public GameObject Flag;
    public GameObject TimeDot;
    public UILabel MaxPointsLabel;
    public UILabel MaxPointsLabelRight;
    public GameObject InfoPanel;
    public GameObject TimerBarContainer;
    public GameObject AdSpeedupButton;
    public UISprite AdSpeedupButtonBacking;

    [Header("Finalize")] public GameObject FinalizeButton;
    #endregion

    #region PRIVATE_MEMBERS
    /// <summary>
    /// The activity whose popup was opened last. The begin and speed-up handlers act on it, so
    /// OnTrainingButtonClicked must have set it first.
    /// </summary>
    TrainingActivity _curActivity = null;
    /// <summary>
    /// Reloaded at the start of each adult check. It is null when the user has no foal.
    /// </summary>
    Horse _curfoal;
    /// <summary>
    /// Set before the countdown coroutine starts, so a second adult check does not start another
    /// one. It is cleared when adult time has passed, which ends the loop.
    /// </summary>
    bool _isCountingDown = false;
    /// <summary>
    /// Assigned only when ads for foal-to-adult are enabled.
    /// </summary>
    Tween _adSpeedupPulse;
    #endregion

    #region MONOBEHAVIOUR_METHODS
    void Awake() {
        Initialize();

        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        BarnHelpers.Instance.EnableLastCamera();
        // Both handlers close the popup and run the adult check again. OnDestroy removes these
        // subscriptions.
        FoalTrainingManager.OnFoalTrainingFinished += OnFoalTrainingFinished;
        FoalTrainingManager.OnFoalTrainingClaimed += OnFoalTrainingClaimed;
    }
    #endregion

    #region INITIALIZATION
    void Initialize() {
        _curfoal = UserHorseManager.GetFoalIfExists();

        PoppitContainer.SetActive(false);

        CheckIfReadyForAdult();
        AnimateTimerDot();
        
        ScreenManager.Instance.SetBackgroundVisibility(false);
        BarnHelpers.Instance.EnableMainCamera();

        if (TTRuntime.Instance.Variables.enableAdsForFoalToAdult == true)
        {
            AdSpeedupButton.SetActive(true);
            
            // Tweens a local that the OnUpdate closure reads, so the backing's red channel pulses
            // between 0 and 0.3 at alpha 0.6 until the screen is destroyed.
            float redStart = 0f;
            float redEnd = 0.3f;
            _adSpeedupPulse = DOTween.To(() => redStart, x => redStart = x, redEnd, 1.5f).SetLoops(-1, LoopType.Yoyo)
                .OnUpdate(() => AdSpeedupButtonBacking.color = new Color(redStart, 0f, 0f, 0.6f)); 
        }
        else
        {
            AdSpeedupButton.SetActive(false);
        }
    }
    
    void AnimateTimerDot() {
    
        // Each pass puts the dot back at the left point. OnComplete calls this method again, so
        // the dot sweeps left to right without end and the flag gets a punch on every pass.
        TimeDot.transform.localPosition = LeftMostPoint.transform.localPosition;
        
        // With SetSpeedBased, speed is in units per second, not a duration; for points 500
        // units apart, speed = 100.
        float speed = Mathf.Abs((LeftMostPoint.transform.localPosition.x - RightMostPoint.transform.localPosition.x)/5);
        
        // InExpo makes the dot start slowly and speed up sharply near the right point.
        TimeDot.transform.DOLocalMoveX(RightMostPoint.transform.localPosition.x, speed)
                         .OnComplete(AnimateTimerDot)
                         .SetEase(Ease.InExpo)
                         .SetSpeedBased();

        Flag.transform.DOPunchScale(Vector3.one * 0.15f, 0.5f, 10, 1f);
    }
    
    void PulseFlag() {
        
    }


	#endregion
    #region GENERAL_METHODS

	/// <summary>
	/// Fires when an activity's timer ends.
	/// </summary>
	void OnFoalTrainingFinished(TrainingActivity activity) {
        
        PoppitContainer.SetActive(false);
        CheckIfReadyForAdult();
	}

	void OnFoalTrainingClaimed(TrainingActivity activity) {

        PoppitContainer.SetActive(false);
        CheckIfReadyForAdult();

        // Only a claim of "training07" opens the follow-up popup.
        if (activity.TrainingId == "training07")
        {
            // The method is passed by name as a string, so the text must match OnGoToMagazine
            // exactly.
            PopupButton BtnOne = new PopupButton(iLocString.OKAY, gameObject, "OnGoToMagazine");
            ScreenManager.Instance.CreateFTUEPopup(iLoc.T(iLocString.lblSpecialOffer), 
                                                   iLoc.T(iLocString.lblMagazineCover), 
                                                   BtnOne);
        }
    }
    void OnGoToMagazine()
    {
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAGAZINECOVER, "TWEEN_NONE");
    }

	IEnumerator OptimizedCountdown() {

		// The birth date is read once, while the adult date is read fresh on each pass, so a
		// reduced adult time shortens the total span shown.
		TTDateTime bornDate = _curfoal.bornDate;
        
        // The bar stays hidden until the first pass that has a foal.
        TimerBarContainer.SetActive(false);

		while(_isCountingDown) {

			// While _curfoal is null the loop only waits, so the game keeps running.
			if (_curfoal != null) {

                TimerBarContainer.SetActive(true);
                
				TimeSpan timeTilAdult = (_curfoal.adultDate - TTDateTime.Now);
				TimeSpan totalGrowUpSpan = (_curfoal.adultDate - bornDate);

                float totalPointsPossible = _curfoal.maxAttr1 + _curfoal.maxAttr2 + _curfoal.maxAttr3 + _curfoal.maxAttr4;
				float totalPoints = _curfoal.attr1 + _curfoal.attr2 + _curfoal.attr3 + _curfoal.attr4;

				// pointsToMax is how many points remain before the maximum; for a max of 400 with 250
				// earned, it is 150.
				float pointsToMax = totalPointsPossible - totalPoints;

                // Below half of the grow-up span, the text goes on the left labels and the ad
                // button moves to x = -116; otherwise the right labels and x = 116 are used.
                // Example: a 10-hour span with 3 hours left gives 3 < 5, so the left side is used.
                if (timeTilAdult.TotalSeconds < (totalGrowUpSpan.TotalSeconds/2.0))
                {
                    TimeRemainingLeftLabel.text = iLoc.T(iLocString.lblReadyToRaceInTime, "time", UIUtils.GetLongerTimeStringFromSecs(timeTilAdult.TotalSeconds));

                    MaxPointsLabel.text = iLoc.T(iLocString.lblTrainingFromMax, "points", pointsToMax.ToString("N0"));

                    TimeRemainingRightLabel.text = "";
                    MaxPointsLabelRight.text = "";

                    if (TTRuntime.Instance.Variables.enableAdsForFoalToAdult == true)
                    {
                        TTUtils.SetLocalPosX(AdSpeedupButton.transform, -116);
                    }
                }
                else
                {
                    TimeRemainingRightLabel.text = iLoc.T(iLocString.lblReadyToRaceInTime, "time", UIUtils.GetLongerTimeStringFromSecs(timeTilAdult.TotalSeconds));
                    MaxPointsLabelRight.text = iLoc.T(iLocString.lblTrainingFromMax, "points", pointsToMax.ToString("N0"));

                    TimeRemainingLeftLabel.text = "";
                    MaxPointsLabel.text = "";

                    if (TTRuntime.Instance.Variables.enableAdsForFoalToAdult == true)
                    {
                        TTUtils.SetLocalPosX(AdSpeedupButton.transform, 116);
                    }
                }

                // The out value replaces timeTilAdult, and this value, not the one computed above,
                // decides below when the loop ends.
                double pctToDone = FoalManager.Instance.GetPercentageTilAdulthood(out timeTilAdult);

                // The fraction from 0 to 1 is mapped onto the x range between LeftMostPoint and
                // RightMostPoint, which places the status icon along the bar.
                float xPos = TTUtils.MapRange((float)pctToDone, 0.0f, 1.0f, LeftMostPoint.localPosition.x, RightMostPoint.localPosition.x, true);

				TimeRemainingStatusIcon.transform.localPosition = new Vector3(xPos, 0, 0);	

				// A negative remaining time stops the loop after this pass's wait.
				if (timeTilAdult.TotalSeconds < 0) {
					_isCountingDown = false;
				}
			}

			yield return new WaitForSeconds(0.9f);
		}

        // Clears the timer text, hides the bar and runs the adult check again, so the screen
        // switches to its adult state.
        if (!_isCountingDown)
        {
            TimeRemainingLeftLabel.text = "";
            TimeRemainingRightLabel.text = "";

            TimerBarContainer.SetActive(false);

            CheckIfReadyForAdult();
        }
	}

	void CheckIfReadyForAdult() {
        // Each call starts its own coroutine. The finished and claimed events, the scrim click and
        // the ratings boost all trigger it.
        StartCoroutine(RaceConditionAdultCheck());	
	}

    /// <summary>
    /// The foal is fetched first, but its fields are read only after two end-of-frame waits, so
    /// changes the caller makes in the same frame are counted.
    /// </summary>
    IEnumerator RaceConditionAdultCheck() {

		_curfoal = UserHorseManager.GetFoalIfExists();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

		if (_curfoal != null) {

			bool isReadyToBeAdult = false;

            // The foal is ready when all four attributes have reached their maxima, or else once
            // its adult date has passed. Example: attributes 100, 100, 100 and 99 against maxima
            // of 100 fail the points test, so the date decides.
            if (_curfoal.attr1 >= _curfoal.maxAttr1 &&
                _curfoal.attr2 >= _curfoal.maxAttr2 &&
                _curfoal.attr3 >= _curfoal.maxAttr3 &&
                _curfoal.attr4 >= _curfoal.maxAttr4)
            {
                isReadyToBeAdult = true;
            }
            else
            {
                TimeSpan timeTilAdult = _curfoal.adultDate - TTDateTime.Now;

                if (timeTilAdult.TotalSeconds < 0)
                {
                    isReadyToBeAdult = true;
                }
            }

			for(int i = 0; i < TrainingButtons.Length; i++) {
				TrainingButtons[i].gameObject.SetActive(!isReadyToBeAdult);
			}

            InfoPanel.SetActive(!isReadyToBeAdult);
			FinalizeButton.SetActive(isReadyToBeAdult);
			
            // The else branch also runs when the foal is not ready but a countdown is already
            // active; that loop's next pass shows the bar and fills the labels again.
            if (!isReadyToBeAdult && !_isCountingDown) {
				_isCountingDown = true;
				StartCoroutine(OptimizedCountdown());
			}
            else
            {
                TimeRemainingLeftLabel.text = "";
                TimeRemainingRightLabel.text = "";

                TimerBarContainer.SetActive(false);
            }
		}
	}

	public void OnTrainingButtonClicked(GameObject btn) {

		if (AudioManager.instance != null) { AudioManager.instance.PlayButtonSound(); }

		TrainingButton trnBtn = btn.GetComponent<TrainingButton>();

		// An unknown id gives null, and then nothing happens.
		_curActivity = FoalTrainingManager.GetActivityFromId(trnBtn.Id);

		if (_curActivity != null) {

            // "training08" is handled before any state check. Its speed-up cost is priced on the
            // foal's whole remaining grow-up time, not on an activity timer.
            if (_curActivity.TrainingId == "training08")
            {
                PoppitTitle.text = iLoc.T(_curActivity.TrainingLocTitle);
                TrainingButtonTimeLabel.text = iLoc.T(iLocString.INSTANT);
                StartTrainingButton.SetActive(false);
                SpeedUpButton.SetActive(true);
                TimeSpan ts = (_curfoal.adultDate - TTDateTime.Now);
                SpeedUpButtonCostLabel.text = TTIAPManager.GetPremiumCostFromTimeSpan(ts).ToString();
                PoppitSubtitle.text = iLoc.T(iLocString.foalTrainSpeedupTraining);
                PoppitAttributeLabel.text = iLoc.T(iLocString.MAXIMUM);
                PoppitContainer.SetActive(true);
                // The scale is reset before the punch, so each opening starts from full size.
                Poppit.gameObject.transform.localScale = Vector3.one;
                UIUtils.PunchScale(Poppit.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.1f);
            }
            else
                if (_curActivity.TrainingState == TrainingActivity.State.Waiting) {
                    PoppitTitle.text = iLoc.T(_curActivity.TrainingLocTitle);
                    TrainingButtonTimeLabel.text = UIUtils.GetTimeStringFromSecs(_curActivity.TrainingTimeSecs);
                    StartTrainingButton.SetActive(true);
                    SpeedUpButton.SetActive(false);
                    PoppitSubtitle.text = iLoc.T(iLocString.foalTrainInfo);
                    PoppitAttributeLabel.text = BuildExpectedRewardString(_curActivity.TrainingRewardTotal);
                    PoppitContainer.SetActive(true);
                    Poppit.gameObject.transform.localScale = Vector3.one;
                    UIUtils.PunchScale(Poppit.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.1f);
                }
                else
                if (_curActivity.TrainingState == TrainingActivity.State.Complete) {

                    // A completed activity is claimed at once and gets no popup; the ratings boost
                    // is shown first, while the foal still holds its pre-claim values.
                    ShowRatingsBoostAfterTraining(_curActivity.TrainingRewards);
                    FoalTrainingManager.Instance.ClaimRewards(_curActivity);
                }
            else
                if (_curActivity.TrainingState == TrainingActivity.State.InProgress) {
                    PoppitTitle.text = iLoc.T(_curActivity.TrainingLocTitle);
                    StartTrainingButton.SetActive(false);
                    SpeedUpButton.SetActive(true);

                    SpeedUpButtonCostLabel.text = TTIAPManager.GetPremiumCostFromTimeSpan(_curActivity.TimeUntilCompletion).ToString();

                    PoppitSubtitle.text = iLoc.T(iLocString.foalTrainSpeedup);
                    PoppitAttributeLabel.text = BuildExpectedRewardString(_curActivity.TrainingRewardTotal);
                    PoppitContainer.SetActive(true);
                    Poppit.gameObject.transform.localScale = Vector3.one;
                    UIUtils.PunchScale(Poppit.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.1f);
                }
            else
                    if (_curActivity.TrainingState == TrainingActivity.State.Locked) {
                        // A locked activity's popup describes the activity currently in progress.
                        // _curActivity still holds the clicked one, but the non-"training08"
                        // speed-up path prices and completes the in-progress activity.
                        TrainingActivity curActivity = FoalTrainingManager.GetInProgressTrainingActivity();

                        PoppitTitle.text = iLoc.T(curActivity.TrainingLocTitle);
                        StartTrainingButton.SetActive(false);
                        SpeedUpButton.SetActive(true);
                        PoppitSubtitle.text = iLoc.T(iLocString.foalTrainInProgress);
                        PoppitAttributeLabel.text = BuildExpectedRewardString(curActivity.TrainingRewardTotal);
                        PoppitContainer.SetActive(true);
                        Poppit.gameObject.transform.localScale = Vector3.one;
                        UIUtils.PunchScale(Poppit.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.1f);

                        int cost = TTIAPManager.GetPremiumCostFromTimeSpan(curActivity.TimeUntilCompletion);
                        SpeedUpButtonCostLabel.text = cost.ToString();
                    }
            }
	}

    public void OnTrainingBeginClicked() {
        if (_curActivity != null) {
            // Closes the popup first, which also runs the adult check again, and then starts the
            // activity.
            OnPoppitScrimClicked();
            FoalTrainingManager.Instance.BeginTrainingActivity(_curActivity);

            TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.FoalTraining, "begin", _curActivity.TrainingId);

            // The offer check prices _curActivity's remaining time after it has begun.
            CheckForTargetedOffer();

            if (AudioManager.instance != null ){
                AudioManager.instance.PlayButtonSound();
            }

            // The session count goes up before the analytics call, so the tracked value includes
            // this session.
            _curfoal.totalTrainingSessions++;
            TTAnalyticsManager.Instance.TrackHorseTrainingStart(_curActivity, _curfoal);
        }
    }

    public void OnTrainingSpeedupClicked() {

        // The Yes button calls OnTrainingSpeedupAttemptConfirmed by name.
        PopupButton yesButton = new PopupButton(iLocString.YES, gameObject, "OnTrainingSpeedupAttemptConfirmed");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T(iLocString.foalTrainSpeedupConfirm), yesButton);
    }

    public void OnTrainingSpeedupAttemptConfirmed() {
        
        if (_curActivity.TrainingId == "training08")
        {
            TimeSpan ts = (_curfoal.adultDate - TTDateTime.Now);
            int cost = TTIAPManager.GetPremiumCostFromTimeSpan(ts);
            // A balance equal to the cost is enough to pay.
            if (UserDataManager.Instance.userData.premium >= cost)
            {
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayButtonSound();
                }

                // The activity is marked completed and instantly finished before the currency is
                // deducted.
                FoalTrainingManager.Instance.MarkActivityCompleted(_curActivity);
                FoalTrainingManager.Instance.InstantFinish(_curActivity);

                ResourceManager.Instance.DeductPremium(cost, ResourceManager.Category.FoalTraining, _curActivity.TrainingId);

                HUDScript.Instance.DoHUDUpdate();

                PoppitContainer.SetActive(false);

                TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.FoalTraining, "speedup_training", _curActivity.TrainingId);
            }
            else
            {
                ResourceManager.Instance.CreateInsufficientHorseshoesPopup(iLocString.upgradeNeedHorseshoes, iLocString.foalTrainNeedHorseshoes);
            }
        }
        else
        {
            // Other speed-ups price and complete whichever activity is in progress, which may not
            // be _curActivity.
            TrainingActivity curActivity = FoalTrainingManager.GetInProgressTrainingActivity();

            if (curActivity == null)
            {
                Logger.Error("Trying to confirm completion of activity that is not in progress!");
                return;
            }

            int cost = TTIAPManager.GetPremiumCostFromTimeSpan(curActivity.TimeUntilCompletion);
            if (UserDataManager.Instance.userData.premium >= cost)
            {
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.PlayButtonSound();
                }

                FoalTrainingManager.Instance.MarkActivityCompleted(curActivity);
                ResourceManager.Instance.DeductPremium(cost, ResourceManager.Category.FoalTraining, curActivity.TrainingId);


                HUDScript.Instance.DoHUDUpdate();

                PoppitContainer.SetActive(false);
            }
            else
            {
                ResourceManager.Instance.CreateInsufficientHorseshoesPopup(iLocString.upgradeNeedHorseshoes, iLocString.foalTrainNeedHorseshoes);
            }
        }
	}

    public void OnPoppitScrimClicked() {

		PoppitContainer.SetActive(false);
        CheckIfReadyForAdult();
	}

	public void OnFinalizeSelect() {
		// Moves to the screen that turns the foal into an adult.
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALREADYTORACE);
	}

    void OnDestroy() {

        FoalTrainingManager.OnFoalTrainingFinished -= OnFoalTrainingFinished;
        FoalTrainingManager.OnFoalTrainingClaimed -= OnFoalTrainingClaimed;
        _adSpeedupPulse.Kill();

    }

	void ShowRatingsBoostAfterTraining(float[] trainingRewards) {
		// The component is parented to LeftMostPoint and zeroed so that it sits on that point. It
		// is then reparented to this screen, and SetParent keeps its world position by default.
		GameObject ratingsDisplay = Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/UIComponents/HorseRatingComponent"));
        ratingsDisplay.transform.SetParent(LeftMostPoint);
		TTUtils.ResetToZero(ratingsDisplay.transform);
        ratingsDisplay.transform.SetParent(transform);

		ratingsDisplay.GetComponent<HorseRatingComponent>().Init(_curfoal, trainingRewards);

		CheckIfReadyForAdult();
	}

	string BuildExpectedRewardString(int reward) {
		return iLoc.T(iLocString.shouldEarnNumPoints, "points", reward.ToString());
	}

	void CheckForTargetedOffer() {
		// The offer shows only when the cost exceeds the current premium balance and the current
		// region is above the last targeted-offer tier. Example: cost 12, balance 5, region 3 and
		// tier 2 show it.
		int cost = TTIAPManager.GetPremiumCostFromTimeSpan(_curActivity.TimeUntilCompletion);

		if (cost  >  UserDataManager.Instance.userData.premium &&
		    RegionDataManager.Instance.CUR_REGION > UserDataManager.Instance.userData.latestTargetedOfferTier) {
			ScreenManager.Instance.ShowTargetedOfferScreen();
		}
	}
    
    public void OnAdWatchPressed()
    {
        // OnFoalAdCompleted receives the ad's outcome.
        AdManager.Instance.ShowVideoAd(OnFoalAdCompleted, 1, "FoalHomeScreenScript");
    }

    public void OnFoalAdCompleted(bool success)
    {
        if (success)
        {
            PopupButton BtnOne = new PopupButton(iLocString.OKAY, gameObject, "");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T(iLocString.foalTimeReducedOneHour), BtnOne);
            
            // 3600 seconds is one hour, matching the popup text. The popup's button names no
            // method, so it only closes.
            FoalTrainingManager.Instance.ReduceAdultTime(_curfoal, 3600);
        }
    }
	#endregion
}
