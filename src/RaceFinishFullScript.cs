/*
 * Runs the post-race results screen. On Start it may show an interstitial ad, hides the result
 * rows and extra panels, fills and animates the finish table, works out and credits the cash
 * bonus, and counts up a cash or token total. PopulateRaceData needs its order:
 * CalculateFinishPositions writes the user's place into the mission, and CalculateWinnings reads
 * that place for the loss bonus. Online stakes races also send a leaderboard score.
 * _isSubmissionPending stays true until that report succeeds, and while it is true, continue
 * offers retry or exit. DelayedContinue then picks the next screen from the mission type and
 * whether the race was won.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceFinishFullScript : MonoBehaviour
{
	[Header("template items")]
	public GameObject referenceResultRow;

	[Header("Cash winnings")]
	public GameObject CashWinningsContainer;

	public UILabel Winnings;

	public UILabel Fame;

	public UILabel Finish;

	public UILabel Odds;

	public UILabel Total;

	public UILabel StartLabel;

	[Header("Token winnings")]
	public GameObject TokenWinningsContainer;

	public UILabel TokenRaceTitleLabel;

	public UILabel TokensEarnedRaceLabel;

	public UILabel TokensEarnedBonusLabel;

	public UILabel TokensEarnedTotalLabel;

	[Header("Finish Positions")]
	public ResultRow ResultRow1;

	public ResultRow ResultRow2;

	public ResultRow ResultRow3;

	public ResultRow ResultRow4;

	public ResultRow ResultRow5;

	public ResultRow ResultRow6;

	public UserResultRowHighlight UserHighlight;

	public MysteryBoxHudComponent MysteryBoxComponent;

	[Header("Containers")]
	public GameObject HeaderObject;

	public GameObject Scrim;

	public GameObject RightSideContainer;

	public GameObject SubmittingScoreContainer;

	public GameObject ContinueButton;

	public UISprite ContinueButtonIcon;

	[Header("Special Graphics")]
	public Transform SpecialGraphicContainer;

	public GameObject DoubleWinningsButton;

	/// <summary>
	/// Built fresh by CalculateWinnings before DisplayWinnings and ReportStakesRaceInfoToAnalytics
	/// read GetTotal. For seasonal and training races it stays a new RaceBonus whose fields are
	/// never set.
	/// </summary>
	private RaceType.RaceBonus _raceBonus;

	/// <summary>
	/// Kept in a field so a retry from the popup, which calls ReportEarningsToLeaderboard by name
	/// with no arguments, sends the same score again.
	/// </summary>
	private long _myLeaderboardScore;

	/// <summary>
	/// Set true when a report starts and cleared only in OnReportSuccess. A failed report leaves it
	/// true, so the next continue press opens the retry/exit popup.
	/// </summary>
	private bool _isSubmissionPending;

	private GameObject _generatedFakePremiumHorse;

	public GameObject FakePremiumHorsePrefab;

	private void CheckForInterstitial()
	{
		// All conditions must hold: the runtime exists, its non-payer interstitial flag is on, an
		// interstitial is queued, the install is more than three days old, and total IAP spend is
		// zero or less. The callback clears the queue flag, so a later results screen needs a new
		// queue request.
		if (TTRuntime.Instance != null && TTRuntime.Instance.Variables.interstitialsForNonPayers && Helpers.instance.QUEUE_INTERSTITIAL && (TTDateTime.Now - UserDataManager.Instance.userData.installDate).TotalDays > 3.0 && UserDataManager.Instance.userData.totalIAPSpend <= 0)
		{
			AdManager.Instance.ShowInterstitialAd(delegate
			{
				Helpers.instance.QUEUE_INTERSTITIAL = false;
			}, "race_finish_interstitial");
		}
	}

	private void Start()
	{
		CheckForInterstitial();
		DoubleWinningsButton.SetActive(value: false);
		Mission activeMission = UserDataManager.Instance._activeMission;
		// The double-winnings button is offered only on circuit wins after the tutorial. Any
		// premium purchase marks the user as a payer, and payers and non-payers have separate
		// runtime flags.
		if (FTUEManager.Instance.IsFtueDone() && activeMission.type == "circuit" && DidWin())
		{
			if (UserDataManager.Instance.userData.totalPremiumPurchased > 0)
			{
				DoubleWinningsButton.SetActive(TTRuntime.Instance.Variables.allowDoubleWinningsForPayers);
			}
			else
			{
				DoubleWinningsButton.SetActive(TTRuntime.Instance.Variables.allowDoubleWinningsForNonPayers);
			}
		}
		// Rows start inactive and are filled by SetData in CalculateFinishPositions with staggered
		// delays.
		ResultRow1.gameObject.SetActive(value: false);
		ResultRow2.gameObject.SetActive(value: false);
		ResultRow3.gameObject.SetActive(value: false);
		ResultRow4.gameObject.SetActive(value: false);
		ResultRow5.gameObject.SetActive(value: false);
		ResultRow6.gameObject.SetActive(value: false);
		InGameCameraManager.Instance.SwitchToUserCamera();
		SpecialGraphicContainer.gameObject.SetActive(value: false);
		if (DidWin())
		{
			HorseController userHorseController = HorseManager.Instance.GetUserHorseController();
			if (userHorseController != null)
			{
				userHorseController.DoPostRaceCelebration();
			}
		}
		// Both start hidden. ReportStakesRaceInfoToAnalytics shows continue at once for races that
		// are not stakes races, and shows the submitting panel for stakes races until the
		// leaderboard call returns.
		SubmittingScoreContainer.SetActive(value: false);
		ContinueButton.SetActive(value: false);
		PopulateRaceData();
		HUDScript.Instance.ShowHUD();
		HUDScript.Instance.SetAddButtonVisibility(isVisible: false);
		HUDScript.Instance.DisableBackButton();
		PhotoFinish.Storage.PersistentData.SetIsGameplayActive(false);
	}

	private void PopulateRaceData()
	{
		// With no data manager or no active mission nothing is filled, and the continue button
		// stays hidden, because only the stakes report path and the leaderboard callbacks show it.
		if (UserDataManager.Instance != null && UserDataManager.Instance._activeMission != null)
		{
			// These are reset before any count-up starts. DisplayWinnings later replaces Winnings
			// with the real amount.
			Winnings.text = "0";
			Total.text = "0";
			CalculateFinishPositions();
			CalculateWinnings();
			DisplayWinnings();
			ReportStakesRaceInfoToAnalytics();
		}
	}

	private void CalculateFinishPositions()
	{
		Mission activeMission = UserDataManager.Instance._activeMission;
		HorseController[] horseControllers = HorseManager.Instance.HorseControllers;
		// Seven slots are used so a place can index the array directly; slot 0 is never read. Each
		// of places 1 to 6 must be held by a horse, because each row reads its slot's finishTime.
		Horse[] horsesByPlace = new Horse[7];
		Horse userHorse = null;
		Transform userRowTransform = null;
		foreach (HorseController horseController in horseControllers)
		{
			Horse horse = horseController.GetHorse();
			horsesByPlace[horse.finishPos] = horse;
			if (horseController.IS_USER_HORSE)
			{
				GetResultRowForUserHorse(horse).SetIsUserRow();
				userRowTransform = GetResultRowForUserHorse(horse).transform;
				userHorse = horse;
				horse.UpdateFinishStat(horse.finishPos);
				horse.UpdateBigRacesWon(RegionDataManager.Instance.GetRegionDataForTier(RegionDataManager.Instance.CUR_REGION));
				// CalculateWinnings reads userFinishPos for the loss consolation bonus, so this
				// method must run before it.
				activeMission.userFinishPos = horse.finishPos;
				// The best time is stored as either a full-race stat or a sprint stat, depending
				// on the mission length.
				if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL)
				{
					horse.UpdateBestFullRaceTimeStat(horse.finishTime);
				}
				else
				{
					horse.UpdateBestSprintRaceTimeStat(horse.finishTime);
				}
			}
		}
		// Rows slide in at 0.5, 0.65, 0.8, 0.95, 1.1 and 1.25 seconds, first place first.
		float rowDelay = 0.5f;
		float rowDelayStep = 0.15f;
		ResultRow1.SetData(horsesByPlace[1], 1, UIUtils.GetRaceTimeString(horsesByPlace[1].finishTime), string.Empty, isAnimated: true, rowDelay);
		rowDelay += rowDelayStep;
		ResultRow2.SetData(horsesByPlace[2], 2, UIUtils.GetRaceTimeString(horsesByPlace[2].finishTime), string.Empty, isAnimated: true, rowDelay);
		rowDelay += rowDelayStep;
		ResultRow3.SetData(horsesByPlace[3], 3, UIUtils.GetRaceTimeString(horsesByPlace[3].finishTime), string.Empty, isAnimated: true, rowDelay);
		rowDelay += rowDelayStep;
		ResultRow4.SetData(horsesByPlace[4], 4, UIUtils.GetRaceTimeString(horsesByPlace[4].finishTime), string.Empty, isAnimated: true, rowDelay);
		rowDelay += rowDelayStep;
		ResultRow5.SetData(horsesByPlace[5], 5, UIUtils.GetRaceTimeString(horsesByPlace[5].finishTime), string.Empty, isAnimated: true, rowDelay);
		rowDelay += rowDelayStep;
		ResultRow6.SetData(horsesByPlace[6], 6, UIUtils.GetRaceTimeString(horsesByPlace[6].finishTime), string.Empty, isAnimated: true, rowDelay);
		// This relies on the loop having found the user horse; with no user horse, userHorse and
		// userRowTransform are still null here.
		UserHighlight.SetData(userHorse.finishPos, userRowTransform, MysteryBoxComponent);
		// The scrim drops 768 units below its position and shrinks to 32 high. After 0.25 s it
		// moves back to its stored y over 0.33 s while its height grows back over 0.5 s.
		float scrimY = Scrim.transform.localPosition.y;
		UISprite scrimSprite = Scrim.GetComponent<UISprite>();
		int height = scrimSprite.height;
		Scrim.transform.localPosition = new Vector3(Scrim.transform.localPosition.x, Scrim.transform.localPosition.y - 768f, Scrim.transform.localPosition.z);
		scrimSprite.height = 32;
		Scrim.transform.DOLocalMoveY(scrimY, 0.33f).SetDelay(0.25f);
		DOTween.To(() => scrimSprite.height, delegate(int x)
		{
			scrimSprite.height = x;
		}, height, 0.5f).SetDelay(0.25f);
		// The header and the right side both start 1136 units to the right and slide back. The
		// header starts after 0.1 s and takes 0.5 s; the right side starts after 0.5 s and takes
		// 0.33 s.
		Vector3 headerPos = HeaderObject.transform.localPosition;
		HeaderObject.transform.localPosition = new Vector3(headerPos.x + 1136f, headerPos.y, headerPos.z);
		HeaderObject.transform.DOLocalMoveX(headerPos.x, 0.5f).SetDelay(0.1f);
		Vector3 rightSidePos = RightSideContainer.transform.localPosition;
		RightSideContainer.transform.localPosition = new Vector3(rightSidePos.x + 1136f, rightSidePos.y, rightSidePos.z);
		RightSideContainer.transform.DOLocalMoveX(rightSidePos.x, 0.33f).SetDelay(0.5f);
	}

	private void ReportStakesRaceInfoToAnalytics()
	{
		Mission activeMission = UserDataManager.Instance._activeMission;
		GameAnalyticsSDK.GAResourceFlowType flowType = GameAnalyticsSDK.GAResourceFlowType.Sink;
		uint cashAmount = 0u;
		// Only online stakes races send analytics and a leaderboard score. Every other race just
		// reveals the continue button in the else branch.
		if (activeMission.type == "onlinestakes")
		{
			OmniataDictionary omniataDictionary = new OmniataDictionary();
			omniataDictionary.Add("amount_bet", activeMission.wager.BetAmount.ToString());
			if (DidWin())
			{
				cashAmount = activeMission.wager.WinAmount;
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source;
			}
			else
			{
				cashAmount = activeMission.wager.BetAmount;
			}
			// The per-horse keys follow the controller order. If the user's controller is third,
			// the prefixes are cpu_horse_1, cpu_horse_2, user_horse, cpu_horse_3, and so on.
			int cpuHorseNum = 1;
			string horseKey = string.Empty;
			HorseController[] horseControllers = HorseManager.Instance.HorseControllers;
			foreach (HorseController horseController in horseControllers)
			{
				Horse horse = horseController.GetHorse();
				if (horseController.IS_USER_HORSE)
				{
					horseKey = "user_horse";
				}
				else
				{
					horseKey = "cpu_horse_" + cpuHorseNum;
					cpuHorseNum++;
				}
				// The attribs sum uses five attributes, while the odds comparison in
				// CalculateWinnings uses only the first four.
				string attribs = (horse.attr1 + horse.attr2 + horse.attr3 + horse.attr4 + horse.attr5).ToString();
				string speed = horse.attr1.ToString();
				string accel = horse.attr2.ToString();
				string finishPos = horse.finishPos.ToString();
				string finishTime = horse.finishTime.ToString();
				omniataDictionary.Add(horseKey + "_attribs", attribs);
				omniataDictionary.Add(horseKey + "_speed", speed);
				omniataDictionary.Add(horseKey + "_accel", accel);
				omniataDictionary.Add(horseKey + "_finishpos", finishPos);
				omniataDictionary.Add(horseKey + "_finishtime", finishTime);
			}
			// The event is sent as a source with the win amount or as a sink with the bet amount.
			TTAnalyticsManager.Instance.TrackResourceEvent(flowType.ToString().ToLower(), "cash", (int)cashAmount, ResourceManager.Category.OnlineStakes, "bet:" + activeMission.wager.BetAmount);
			// The score is the wager winnings on a win plus the bonus total; on a loss it is the
			// bonus only. For example, a win paying 1,000 with a 600 bonus gives 1,600.
			long wagerScore = 0L;
			if (DidWin())
			{
				wagerScore += UserDataManager.Instance._activeMission.GetWagerWinnings();
			}
			_myLeaderboardScore = wagerScore + _raceBonus.GetTotal();
			ReportEarningsToLeaderboard();
			if (DebugRaceSimManager.IsEnabled())
			{
				DebugRaceSimManager.ReportRaceResult(DidWin(), omniataDictionary);
			}
		}
		else
		{
			SubmittingScoreContainer.SetActive(value: false);
			ContinueButton.SetActive(value: true);
		}
	}

	private void ReportEarningsToLeaderboard()
	{
		// This method is also called by name from the retry popup. It hides continue while the
		// request runs.
		_isSubmissionPending = true;
		SubmittingScoreContainer.SetActive(value: true);
		ContinueButton.SetActive(value: false);
		LeaderboardInterface.ReportScore(_myLeaderboardScore, OnReportSuccess, OnReportFail);
	}

	private void OnReportFail(long score)
	{
		// Continue returns with a warning icon, but the pending flag stays set, so pressing it
		// offers retry or exit.
		ContinueButtonIcon.spriteName = "v2_warning";
		SubmittingScoreContainer.SetActive(value: false);
		ContinueButton.SetActive(value: true);
	}

	private void OnReportSuccess(Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> liveLeaderboards, Dictionary<LeaderboardInterface.LeaderboardType, LeaderboardInterface.Leaderboard> previousLeaderboards)
	{
		// The callback can arrive after the screen is destroyed. Unity's null checks skip the work
		// then, and each UI reference is checked on its own.
		if (!(this == null) && !(gameObject == null))
		{
			_isSubmissionPending = false;
			if (SubmittingScoreContainer != null)
			{
				SubmittingScoreContainer.SetActive(value: false);
			}
			if (ContinueButton != null)
			{
				ContinueButton.SetActive(value: true);
				UIUtils.PunchScale(ContinueButton);
			}
			if (ContinueButtonIcon != null)
			{
				// This restores the arrow icon that OnReportFail swapped out, in case an earlier
				// attempt failed.
				ContinueButtonIcon.spriteName = "arrow";
			}
		}
	}

	private ResultRow GetResultRowForUserHorse(Horse h)
	{
		// Places 1 to 6 map to the matching row; any other place returns null.
		switch (h.finishPos)
		{
		case 1:
			return ResultRow1;
		case 2:
			return ResultRow2;
		case 3:
			return ResultRow3;
		case 4:
			return ResultRow4;
		case 5:
			return ResultRow5;
		case 6:
			return ResultRow6;
		default:
			return null;
		}
	}

	private float GetHorseControllerDistance(HorseController controllerOne, HorseController controllerTwo)
	{
		// Returns 1 when either controller is null; otherwise it returns the world-space distance
		// between them.
		float result = 1f;
		if (controllerOne != null && controllerTwo != null)
		{
			result = Vector3.Distance(controllerOne.transform.position, controllerTwo.transform.position);
		}
		return result;
	}

	private void DisplayWinnings()
	{
		Mission activeMission = UserDataManager.Instance._activeMission;
		// Seasonal and training races show tokens; every other type shows cash.
		if (activeMission.type == "seasonal" || activeMission.type == "training")
		{
			TokenWinningsContainer.SetActive(value: true);
			CashWinningsContainer.SetActive(value: false);
			TokenRaceTitleLabel.text = TimedSeasonManager.GetSeasonNameFromRaceIndex(activeMission.idx);
			TokensEarnedBonusLabel.text = activeMission.bonusTokensEarned.ToString();
			if (DidWin())
			{
				TokensEarnedRaceLabel.text = activeMission.reward.ToString();
				// On a win the token total is the race reward plus bonus tokens, so reward 20 and
				// bonus 5 counts up to 25. On a loss it is the bonus tokens only.
				StartCoroutine(DoCountUpAnimation((int)activeMission.reward + activeMission.bonusTokensEarned, TokensEarnedTotalLabel));
			}
			else
			{
				TokensEarnedRaceLabel.text = "0";
				StartCoroutine(DoCountUpAnimation(activeMission.bonusTokensEarned, TokensEarnedTotalLabel));
			}
			// Every child that has a UISprite gets the season sprite chosen by the race index.
			SpecialGraphicContainer.gameObject.SetActive(value: true);
			for (int i = 0; i < SpecialGraphicContainer.transform.childCount; i++)
			{
				UISprite sprite = SpecialGraphicContainer.GetChild(i).GetComponent<UISprite>();
				if (sprite != null)
				{
					sprite.spriteName = TimedSeasonManager.GetSpriteNameFromRaceIndex(activeMission.idx);
				}
			}
		}
		else
		{
			TokenWinningsContainer.SetActive(value: false);
			CashWinningsContainer.SetActive(value: true);
			if (DidWin())
			{
				uint winnings = activeMission.reward;
				// A mission with a positive bet shows its wager winnings instead of its reward.
				if (activeMission.wager != null && activeMission.wager.BetAmount > 0)
				{
					winnings = activeMission.GetWagerWinnings();
				}
				Winnings.text = winnings.ToString("#,###");
				// The count-up target is winnings plus the bonus total. For example, 1,200 plus a
				// 650 bonus counts to 1,850.
				StartCoroutine(DoCountUpAnimation((int)winnings + _raceBonus.GetTotal(), Total));
			}
			else
			{
				Winnings.text = "0";
				StartCoroutine(DoCountUpAnimation(_raceBonus.GetTotal(), Total));
			}
		}
	}

	private void CalculateWinnings()
	{
		Mission activeMission = UserDataManager.Instance._activeMission;
		_raceBonus = new RaceType.RaceBonus();
		// These race types return early, so no cash bonus is credited, no bonus labels are set and
		// no race event is tracked.
		if (activeMission.type == "seasonal" || activeMission.type == "training")
		{
			return;
		}
		// totalMissions is divided by the region number with integer division, then multiplied by
		// a random 10 to 19, since the int Range excludes 20. For example, 25 missions in region 2
		// with a roll of 15 gives 12 × 15 = 180.
		int fameBonus = UserDataManager.Instance.userData.totalMissions / RegionDataManager.Instance.CUR_REGION * UnityEngine.Random.Range(10, 20);
		int startBonus = 0;
		// Start bonus: GOOD gives 50, GREAT 250, PERFECT 500, and any other result 0.
		if (Helpers.instance._raceStartResult == Helpers.RaceStartResult.GOOD)
		{
			startBonus = 50;
		}
		else if (Helpers.instance._raceStartResult == Helpers.RaceStartResult.GREAT)
		{
			startBonus = 250;
		}
		else if (Helpers.instance._raceStartResult == Helpers.RaceStartResult.PERFECT)
		{
			startBonus = 500;
		}
		int finishBonus = 0;
		// The user's horse is found by object name. If it or its controller is missing, the finish
		// bonus stays 0.
		GameObject userHorseObject = GameObject.Find("UserHorseContainer");
		if (userHorseObject != null)
		{
			HorseController userHorseController = userHorseObject.GetComponent<HorseController>();
			if (userHorseController != null)
			{
				// The value is clamped to 0..1 and inverted, so 0 gives 150, 0.4 gives 90 and 1
				// gives 0.
				finishBonus = (int)((1f - Mathf.Clamp(userHorseController._physics_cur_finish, 0f, 1f)) * 150f);
			}
		}
		uint oddsBonus = 0u;
		// On a win, the odds bonus is the largest amount by which one CPU horse's four-attribute
		// sum beats the user's, times 25 and floored. A user at 200 against a best CPU at 212 gets
		// 300. If no CPU horse is stronger, the bonus is 0.
		if (DidWin())
		{
			float userAttribSum = 0f;
			float cpuAttribSum = 0f;
			float largestAttribGap = 0f;
			HorseController[] horseControllers = HorseManager.Instance.HorseControllers;
			foreach (HorseController horseController in horseControllers)
			{
				Horse horse = horseController.GetHorse();
				if (horse != null && horseController.IS_USER_HORSE)
				{
					userAttribSum += horse.attr1 + horse.attr2 + horse.attr3 + horse.attr4;
				}
			}
			foreach (HorseController cpuController in horseControllers)
			{
				Horse cpuHorse = cpuController.GetHorse();
				if (cpuHorse != null && !cpuController.IS_USER_HORSE)
				{
					cpuAttribSum = cpuHorse.attr1 + cpuHorse.attr2 + cpuHorse.attr3 + cpuHorse.attr4;
					if (userAttribSum < cpuAttribSum && cpuAttribSum - userAttribSum > largestAttribGap)
					{
						largestAttribGap = cpuAttribSum - userAttribSum;
					}
				}
			}
			oddsBonus += (uint)Mathf.FloorToInt(largestAttribGap * 25f);
		}
		// On a loss in a zero-bet wager, the odds bonus is replaced by a share of WinAmount: a
		// third for 3rd, half for 2nd, a quarter for any other place. Unsigned division truncates,
		// so 1,000 in 3rd gives 333.
		if (!DidWin() && activeMission.wager != null && activeMission.wager.BetAmount == 0)
		{
			if (activeMission.userFinishPos == 3)
			{
				oddsBonus = activeMission.wager.WinAmount / 3u;
			}
			else if (activeMission.userFinishPos == 2)
			{
				oddsBonus = activeMission.wager.WinAmount / 2u;
			}
			else
			{
				oddsBonus = activeMission.wager.WinAmount / 4u;
			}
		}
		// Labels show only the bonus parts; the wager part is kept in _raceBonus.Wager, outside
		// _raceBonus.GetTotal, since the mission's completion pays it.
		SetBonusText(Finish, finishBonus);
		SetBonusText(Fame, fameBonus);
		SetBonusText(StartLabel, startBonus);
		SetBonusText(Odds, (int)oddsBonus);
		_raceBonus.Fame = fameBonus;
		_raceBonus.Start = startBonus;
		_raceBonus.Odds = (int)oddsBonus;
		_raceBonus.Finish = finishBonus;
		TTEventNames.RaceAction action;
		if (DidWin())
		{
			action = TTEventNames.RaceAction.Win;
			_raceBonus.Wager = activeMission.GetWagerWinnings();
		}
		else
		{
			action = TTEventNames.RaceAction.Lose;
			_raceBonus.Wager = 0u;
		}
		if (!DebugRaceSimManager.IsEnabled())
		{
			// An empty Wager is the fallback passed to analytics when there is no active mission.
			Wager wager = new Wager(0u, 0u, 0);
			if (activeMission != null)
			{
				wager = activeMission.wager;
			}
			TTAnalyticsManager.Instance.TrackRaceEvent(action, _raceBonus, wager, DidWin());
		}
		// Every non-token race credits the bonus total (the wager winnings are paid when the mission
		// completes) at the moment results are calculated, before the player presses continue.
		ResourceManager.Instance.AddCash(_raceBonus.GetTotal(), ResourceManager.Category.RaceBonus, "R" + UserDataManager.Instance._activeMission.region + "L" + UserDataManager.Instance._activeMission.idx);
	}

	private void SetBonusText(UILabel label, int amount)
	{
		if (label != null)
		{
			// The {0:n0} format groups thousands with no decimals in the current culture, e.g.
			// 1500 becomes 1,500 in en-US. Null labels are skipped.
			label.text = string.Empty + string.Format("{0:n0}", amount);
		}
	}

	private IEnumerator DoCountUpAnimation(int total, UILabel label)
	{
		// The 1.5 s wait lets the rows and panels slide in before the count starts. ScreenManager
		// then animates the label from 0 up to total.
		yield return new WaitForSeconds(1.5f);
		AudioManager.instance.PlayCountupSound();
		ScreenManager.Instance.AnimateText(label, 0, total, 3.2f, 0.1f);
		yield return new WaitForSeconds(2f);
		// This uses Unity's destroyed-object check, so the punch is skipped if the screen is torn
		// down during the 2 s wait.
		if (this != null)
		{
			UIUtils.PunchScale(label.gameObject);
		}
	}

	private bool DidWin()
	{
		// A win means the active mission is completed; with no mission it counts as a loss.
		if (UserDataManager.Instance._activeMission != null)
		{
			return UserDataManager.Instance._activeMission.isCompleted;
		}
		return false;
	}

	private void OnContinueClicked(GameObject btn)
	{
		if (AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		UIUtils.PunchScale(btn);
		// The popup buttons call ReportEarningsToLeaderboard and DelayedContinue by name, so
		// renaming either breaks them. With nothing pending, continue runs after 0.3 s.
		if (_isSubmissionPending)
		{
			PopupButton retryButton = new PopupButton((LocalizationKey)"TRY AGAIN", gameObject, "ReportEarningsToLeaderboard");
			PopupButton exitButton = new PopupButton((LocalizationKey)"EXIT RACE", gameObject, "DelayedContinue");
			ScreenManager.Instance.CreatePopup(iLoc.T((LocalizationKey)"RACE RESULTS"), iLoc.T((LocalizationKey)"lblScoreSubmitFail"), false, retryButton, exitButton);
		}
		else
		{
			Invoke("DelayedContinue", 0.3f);
		}
	}

	private void DelayedContinue()
	{
		// The branches are checked in order: completed major, seasonal-major and championship
		// races go to the major-win screen; stakes races go to the leaderboard, maybe through a
		// buyback; then the premium-horse offer; then an ad retry after a loss; otherwise the main
		// menu.
		PhotoFinish.Storage.PersistentData.SetDirty();
		Mission activeMission = UserDataManager.Instance._activeMission;
		bool isCompleted = activeMission.isCompleted;
		ScreenManager.Instance.SetEngineXScale(1f);
		if (activeMission.type == "major" && isCompleted)
		{
			if (RegionDataManager.Instance.IsRegionDefeated())
			{
				InGameFlowManager.Instance.LoadWinnersCircle();
			}
			else
			{
				InGameCameraManager.Instance.SwitchToUserCamera();
			}
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORWIN, "TWEEN_NONE", isAdditive: true);
		}
		else if (activeMission.type == "seasonal" && isCompleted && TimedSeasonManager.IsRaceAMajor(activeMission))
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORWIN, "TWEEN_NONE", isAdditive: true);
			InGameFlowManager.Instance.LoadWinnersCircle();
		}
		else if (activeMission.type == "championship" && isCompleted)
		{
			InGameCameraManager.Instance.SwitchToUserCamera();
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORWIN, "TWEEN_NONE", isAdditive: true);
		}
		else if (activeMission.type == "onlinestakes")
		{
			int buybacksToday = PlayerPrefs.GetInt(PlayerPrefKeys.NumWagerBuybacksToday, 0);
			int wagerBuyBackTimesPerDay = TTRuntime.Instance.Variables.wagerBuyBackTimesPerDay;
			// A buyback is offered only on a lost stakes race with a positive bet, and only while
			// today's count, kept in PlayerPrefs, is below the runtime per-day limit.
			if (!isCompleted && activeMission.wager.BetAmount > 0 && buybacksToday < wagerBuyBackTimesPerDay)
			{
				ScreenManager.Instance.CreateOnlineStakesInsurancePopup(GetBuyBackAmount(), OnWagerVideoSuccess, ExitToLeaderboard);
			}
			else
			{
				ExitToLeaderboard();
			}
		}
		else if (PremiumHorseManager.Instance.LastHorseControllerSeen != null)
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONE_TIME_HORSE_OFFER, "TWEEN_NONE", isAdditive: true);
		}
		else if (!UserDataManager.Instance._activeMission.isCompleted && UserDataManager.Instance._activeMission.type != "onlinestakes")
		{
			PopupButton yesButton = new PopupButton((LocalizationKey)"YES!", gameObject, "BeginAdFlow");
			PopupButton noButton = new PopupButton((LocalizationKey)"NO THANKS", gameObject, "ExitScreen");
			ScreenManager.Instance.CreatePopup(iLoc.T((LocalizationKey)"TRY AGAIN?"), iLoc.T((LocalizationKey)"popupWatchAdAfterLoss"), false, yesButton, noButton);
		}
		else
		{
			ExitScreen();
		}
	}

	public void OnWagerVideoSuccess()
	{
		// The buyback is counted in PlayerPrefs before the refund is credited, and then the screen
		// exits to the leaderboard.
		int buybacksToday = PlayerPrefs.GetInt(PlayerPrefKeys.NumWagerBuybacksToday, 0);
		buybacksToday++;
		PlayerPrefs.SetInt(PlayerPrefKeys.NumWagerBuybacksToday, buybacksToday);
		ResourceManager.Instance.AddCash(GetBuyBackAmount(), ResourceManager.Category.ADS, "getwagerback");
		ExitToLeaderboard();
	}

	public void BeginAdFlow()
	{
		// This is reached from the loss popup and again from the incomplete-video popup, so a
		// player can retry the ad as often as they like.
		AdManager.Instance.ShowVideoAd(OnVideoComplete, 0, "LosingPopup");
	}

	public void OnVideoComplete(bool success)
	{
		// A finished video leads to a popup whose READY button calls RestartRace by name. An
		// unfinished one offers the ad again or exit.
		if (success)
		{
			PopupButton readyButton = new PopupButton((LocalizationKey)"READY", gameObject, "RestartRace");
			ScreenManager.Instance.CreateFTUEPopup((LocalizationKey)"TIME TO RACE", iLoc.T((LocalizationKey)"popupWatchAdComplete"), readyButton, false, false);
		}
		else
		{
			PopupButton retryButton = new PopupButton((LocalizationKey)"TRY AGAIN?", gameObject, "BeginAdFlow");
			PopupButton noButton = new PopupButton((LocalizationKey)"NO THANKS", gameObject, "ExitScreen");
			ScreenManager.Instance.CreatePopup(iLoc.T((LocalizationKey)"VIDEO INCOMPLETE"), iLoc.T((LocalizationKey)"popupWatchAdIncomplete"), false, retryButton, noButton);
		}
	}

	public void RestartRace()
	{
		// The restart, offered only after a loss, is logged with didWin false and no bonus or wager.
		TTAnalyticsManager.Instance.TrackRaceEvent(TTEventNames.RaceAction.Restart, null, null, didWin: false);
		// Gameplay is reloaded through the loading screen, which replaces the current screen
		// because it is not additive.
		Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, ScreenTweens.NONE, isAdditive: false);
	}

	private void ExitToLeaderboard()
	{
		InGameFlowManager.Instance.Finish(Screens.SCREEN_ONLINE_STAKES_LEADERBOARD);
	}

	public void ExitScreen()
	{
		// Crowns are hidden and the main menu is set as the last screen before the flow finishes
		// with no target screen.
		UserHighlight.HideCrowns();
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		InGameFlowManager.Instance.Finish(string.Empty);
	}

	private int GetBuyBackAmount()
	{
		// The refund is the bet times the runtime percentage, floored, then clamped between 0 and
		// the cap. For example, a 1,000 bet with a value of 0.5 and a cap of 400 gives 500,
		// clamped to 400.
		int refund = Mathf.FloorToInt(UserDataManager.Instance._activeMission.wager.BetAmount * TTRuntime.Instance.Variables.wagerBuyBackPercentage);
		return Mathf.Clamp(refund, 0, TTRuntime.Instance.Variables.wagerBuyBackCap);
	}

	public void OnDoubleWinningsSelected()
	{
		// The button is hidden first, so a second press cannot start another ad. The mission
		// reward is passed along with the ad request.
		DoubleWinningsButton.SetActive(value: false);
		Mission activeMission = UserDataManager.Instance._activeMission;
		AdManager.Instance.ShowVideoAd(OnDoubleWinningsAdComplete, (int)activeMission.reward, "RaceFinishDoubleWinnings");
	}

	public void OnDoubleWinningsAdComplete(bool success)
	{
		// On success the mission reward is added again as ad cash and a reward popup is shown. On
		// failure nothing happens, and the button stays hidden.
		if (success)
		{
			uint reward = UserDataManager.Instance._activeMission.reward;
			ScreenManager.Instance.CreateRewardPopup((int)reward, 0, (LocalizationKey)"");
			ResourceManager.Instance.AddCash(reward, ResourceManager.Category.ADS, "double_winnings");
		}
	}
}
