/*
 * Shows a foal timer popup anchored to the foal manager's transform when the user has a foal, and
 * while visible refreshes it about once a second. Each refresh shows either an in-progress foal
 * training's remaining time or the foal's progress toward adulthood, mapping progress onto the
 * fill and the wait clock. Update does nothing until ShowIfFoalExists finds a foal, and Hide stops
 * it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FoalPoppitComponent : MonoBehaviour
{
	[Header("Foal Poppit")]
	public UIWidget FoalPoppitContainer;

	public UISprite FoalTimerFill;

	public UILabel FoalTimerLabel;

	public UISprite FoalPoppitCheck;

	public WaitTimer WaitTimerClock;

	public UILabel HintLabel;

	public GameObject TrainingCompleteContainer;

	private bool _isVisible;
	
	/// <summary>
	/// Starting at one second makes a refresh due on the very first check.
	/// </summary>
	private float _elapsed = 1.0f;

  private void Awake()
	{
		TrainingCompleteContainer.SetActive(false);
		FoalPoppitContainer.gameObject.SetActive(false);
	}

	public bool ShowIfFoalExists()
	{
		bool foalExists = false;
		
		Horse foal = UserHorseManager.GetFoalIfExists();

		if (foal != null)
		{
			foalExists = true;

			// Anchors to the foal manager's transform, then offsets the bottom by 490 and the left
			// by 83 from that anchor.
			FoalPoppitContainer.SetAnchor(FoalManager.Instance.transform);
      FoalPoppitContainer.bottomAnchor.Set(0, 490);
      FoalPoppitContainer.leftAnchor.Set(0, 83);

			FoalPoppitContainer.gameObject.SetActive(true);

			UIUtils.PunchScale(FoalPoppitContainer.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.1f, ForceContainerToOneScale);

			_isVisible = true;

			TrainingCompleteContainer.SetActive(FoalTrainingManager.HasCompleteActivity());
		}

		return foalExists;
	}

	private void ForceContainerToOneScale()
	{
		FoalPoppitContainer.transform.DOScale(Vector3.one, 0.1f);
	}

	private void Update()
	{
		_elapsed += Time.deltaTime;

		// The counter resets to zero rather than subtracting one, so leftover time beyond a second
		// is dropped.
		if (_isVisible && _elapsed >= 1)
    {
			_elapsed = 0;

			TrainingActivity training = FoalTrainingManager.GetInProgressTrainingActivity();

			if (training != null && training.TrainingState == TrainingActivity.State.InProgress)
			{
        HintLabel.text = iLoc.T(LocalizationKey.Training) + ":";

        double totalSeconds = training.TrainingTimeSecs;

        TimeSpan timeLeft = training.TimeUntilCompletion;

				FoalTimerLabel.text = UIUtils.GetTimeStringFromSecs(timeLeft.TotalSeconds);

				// Max out at 100% (because of the trainings rolling timestamps) and so until
				// we actually award the player or cancel the expired training, the age grind
				// will cap out at 100%.

				double pctDone = 1.0 - (timeLeft.TotalSeconds / totalSeconds);
				
				// Maps 0..1 progress into 0.15..1, so a running timer never shows empty; 50% done
				// gives 0.15 + 0.5 * 0.85 = 0.575.
				float amount = TTUtils.MapRange((float) pctDone, 0, 1, 0.15f, 1f, true);

				FoalTimerFill.fillAmount = amount;
				
				WaitTimerClock.UpdateFill(amount);
			}
			else
			{
				// Foal Clock
				TimeSpan timeLeft;
				
				double pct = FoalManager.Instance.GetPercentageTilAdulthood(out timeLeft);

				// Zero out the timer.

				FoalTimerFill.fillAmount = 0.0f;
				WaitTimerClock.UpdateFill(0.0f);
				FoalTimerLabel.text = string.Empty;

				FoalPoppitCheck.gameObject.SetActive(false);
				HintLabel.text = iLoc.T(LocalizationKey.lblReadyToRace);
				
				if (pct < 1.0)
				{
					FoalTimerLabel.text = UIUtils.GetTimeStringFromSecs(timeLeft.TotalSeconds);
					
					float amount = TTUtils.MapRange((float) pct, 0, 1, 0.15f, 1f, true);
					
					FoalTimerFill.fillAmount = amount;
					
					WaitTimerClock.UpdateFill(amount);
					
					pct = FoalManager.Instance.GetPercentageTilAdulthood(out timeLeft);
				}
				
				// Reached when the first reading was already complete or the re-read after
				// updating the fill has reached full.
				if (pct >= 1.0)
				{
					FoalTimerLabel.text = iLoc.T(LocalizationKey.READY) + "!";
					HintLabel.text = iLoc.T(LocalizationKey.lblReadyToRaceHint);
					FoalTimerFill.fillAmount = 1;
					
					WaitTimerClock.PlayCompleteAnimation();

					FoalPoppitCheck.gameObject.SetActive(true);
				}
			}
		}
	}

	public void Hide()
	{
		FoalPoppitContainer.gameObject.SetActive(false);
		_isVisible = false;
	}

	public void OnFoalTapped()
	{
		FoalManager.Instance.DoFoalTap();
	}

	public void Punch()
	{
		// Clears the anchor set in ShowIfFoalExists before replaying the punch-scale effect.
		FoalPoppitContainer.SetAnchor((Transform)null);
		
		UIUtils.PunchScale(FoalPoppitContainer.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.1f, ForceContainerToOneScale);
	}

	private void OnDestroy()
	{

	}
}
