/*
 * Drives a stable screen that pages through the player's tiers, one horse per tier, showing that
 * horse's name, tier label, race stats and unlock counts, and routing to the breeding, upgrade or
 * appearance screens. A dictionary from page index to tier number, loaded in Awake, backs every
 * lookup: the left and right buttons move _viewingRegionIdx around it, and TierFromViewingIdx
 * turns that index into a tier. Awake loads the dictionary and activates the camera control that
 * OnDestroy later deactivates. Each page change reruns Initialize, which refreshes the lock panel
 * and camera and slides the stats panel out and back in while the labels change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenmeTec;
using DG.Tweening;

public class MyStableScreenScript : MonoBehaviour
{	
	[HeaderAttribute("Panel Components")]
	public UIPanel PrimaryPanel;
	public GameObject CameraButton;
	public GameObject CamIconCamera;
	public GameObject CamIconClose;

	[HeaderAttribute("Labels")]
	public UILabel CurHorseLabel;
	public UILabel CurTierLabel;

	[HeaderAttribute("Stats")]
	public GameObject StatsObject;

	public UILabel TotalEarningsLabel;
	public UILabel TotalRacesLabel;
	public UILabel FinishesLabel;
	public UILabel HorseValueLabel;
	public UILabel FastestFullLabel;
	public UILabel FastestSprintLabel;

	[HeaderAttribute("Buttons")]
	public GameObject AppearanceButton;
	public GameObject BreedingButton;
	public UILabel BreedingButtonLabel;
	public GameObject UpgradesButton;

	public GameObject RightButton;
	public GameObject LeftButton;

	public GameObject LockPanel;

	public enum BreedingButtonType
	{
		BREEDING,
		AUCTION,
	}

	/// <summary>
	/// Starts true so that the ToggleCameraMode call in Awake flips it to false, leaving the screen
	/// in normal mode with the panel fading in to full alpha.
	/// </summary>
	bool _inCameraMode = true;
	/// <summary>
	/// This is a key into _availableTiers, not a tier number; paging keeps it within 0 to Count-1.
	/// </summary>
	int _viewingRegionIdx;

	private TTUserCameraControl _userCameraControl;

	private Vector3		_defaultCamButtonPos;
	private Tweener		_alphaTween;

	private BreedingButtonType _breedingButtonType;
	
	[HeaderAttribute("UnlockStats")]
	public UILabel BreedPatternsUnlockCount;
	public UILabel JockeySilkUnlockCount;

	public GameObject UnlockStatusPopup;
	UnlockProgressListPopup _unlockProgressListPopupScript;

	/// <summary>
	/// Maps page index to tier number; it is filled once in Awake and not changed by this script.
	/// </summary>
	Dictionary<int,int> _availableTiers;

	void Awake()
	{
		_availableTiers = RegionDataManager.Instance.TierDictionary();
		_userCameraControl = FindObjectOfType(typeof(TTUserCameraControl)) as TTUserCameraControl;
		// Activated here and deactivated in OnDestroy, so the camera control is live only while
		// this screen exists.
		_userCameraControl.Activate();
		_defaultCamButtonPos = CameraButton.transform.localPosition;
		// Runs the full toggle once at startup, including its button sound and punch scale.
		ToggleCameraMode();
	}

	// Use this for initialization
	void Start()
	{
		// The popup script is fetched and filled while the popup is still active, then the popup
		// is hidden until one of the unlock views opens it.
		_unlockProgressListPopupScript = UnlockStatusPopup.GetComponent<UnlockProgressListPopup>();
		_unlockProgressListPopupScript.SetData();
		UnlockStatusPopup.SetActive(false);

		BarnHelpers.Instance.RefreshStable(false);

		// Any previous screen other than the map is replaced by the main menu as the recorded last
		// screen.
		if(ScreenManager.Instance.GetLastScreenName() != Screens.SCREEN_MAP)
		{
			ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		}

		ScreenManager.Instance.SetBackgroundVisibility(false, BackgroundManager.Backgrounds.NORMAL);
		BarnHelpers.Instance.EnableMainCamera();
		FoalManager.Instance.HideFoalPoppit();

		// Finds the page whose tier equals the region currently being viewed; if no entry matches,
		// the index keeps its default of 0.
		foreach( KeyValuePair<int,int> entry in _availableTiers)
		{
			if(entry.Value == RegionDataManager.Instance.CUR_VIEWING_REGION){
				_viewingRegionIdx = entry.Key;
			}
		}
		Initialize();
	}

	public void OnLeftSelected()
	{
		// Wraps to the last page when stepping below the first, e.g. with 4 tiers, index 0 becomes
		// 3.
		_viewingRegionIdx--;
		if(_viewingRegionIdx<0)
		{
			_viewingRegionIdx = _availableTiers.Count-1;
		}

		UIUtils.PunchScale(LeftButton);
		Initialize();

		AudioManager.instance.PlayButtonSound();
	}

	public void OnRightSelected()
	{
		// Wraps past the last page back to the first, e.g. with 4 tiers, index 3 becomes 0.
		_viewingRegionIdx++;
		if(_viewingRegionIdx > _availableTiers.Count-1)
		{
			_viewingRegionIdx = 0;
		}
		UIUtils.PunchScale(RightButton);

		Initialize();

		AudioManager.instance.PlayButtonSound();
	}

	///<summary>
	///<para>If idx is negative, defaults to using _viewingRegionIdx</para>
	///<param name="idx">index of tier to get </param>
	///</summary>
	int TierFromViewingIdx(int idx=-1)
	{
		// The default of -1 means the current page; callers pass _viewingRegionIdx + 1 to read the
		// next page's tier.
		if(idx<0)
		{
			idx = _viewingRegionIdx;
		}

		if(_availableTiers.ContainsKey(idx))
		{
			return _availableTiers[idx];
		}

		// An index with no entry, such as the one past the last page, is logged and answered with
		// tier 1 instead of throwing.
		Logger.Error("Failed to get tier from _viewingRegionIdx "+idx);
		return 1;
	}

	void Initialize()
	{
		Horse curHorse = null;
		int tier = TierFromViewingIdx();
		curHorse = UserHorseManager.GetHorseByTier(tier);

		bool isLocked = RegionDataManager.Instance.GetIsRegionLocked(tier);

		// A locked region, or a horse that exists but is not yet an adult, shows the lock panel; a
		// missing horse in an unlocked region does not.
		if(isLocked || (curHorse!=null && curHorse.lifeStage != Horse.LifeStage.ADULT)){
			LockPanel.SetActive(true);
		}else{
			LockPanel.SetActive(false);
			AudioManager.instance.PlayWhooshSound();
		}

		BarnHelpers.Instance.ShowStableCamera(tier);

		TTUtils.ResetToZero(StatsObject.transform);

		// Set button to breeding always at start
		_breedingButtonType = BreedingButtonType.BREEDING;
		// Because Initialize always resets the button to breeding mode, OnBreedingSelect sees
		// BREEDING after every page change.
		BreedingButtonLabel.text = iLoc.T("lblBreeding");

		float screenHeight = ScreenManager.Instance.GetNGUIScreenSize().y;

		// The labels change inside the completion callback, while the stats panel is off screen,
		// and only then does the panel slide back to 0 over 0.3 s; curHorse is captured, so the
		// callback shows the horse of the page that started the tween.
		TweenCallback callback = delegate(){ 
			UpdateHorseDetails(curHorse); 

			StatsObject.transform.DOLocalMoveY(0, 0.3f);
		};

		// Moves the panel below the visible area by half the NGUI screen height plus a 100 margin,
		// e.g. a height of 768 gives y = -484.
		StatsObject.transform.DOLocalMoveY(-screenHeight/2-100f, 0.15f)
			.OnComplete(callback);

		GetUnlockStats();
	}


	void SetBreedingButtonType()
	{
		// On the last page this index has no entry, so the lookup falls back to tier 1.
		int nextRunTier = TierFromViewingIdx(_viewingRegionIdx + 1);
		
		if(UserHorseManager.GetHorseByTier(nextRunTier) != null && UserHorseManager.GetHorseByTier(nextRunTier).lifeStage==Horse.LifeStage.FOAL)
		{
			// Always put in breeding mode if the next run horse is a foal
			_breedingButtonType = BreedingButtonType.BREEDING;
			
			// Indexes below MAX_REGIONS get a label that names the next tier; other indexes get
			// the plain breeding label.
			if(_viewingRegionIdx < RegionDataManager.Instance.MAX_REGIONS) {
				BreedingButtonLabel.text = iLoc.T("TIER") + " " + nextRunTier + " " + iLoc.T("lblBreeding");
			}
			else 
			{
				BreedingButtonLabel.text = iLoc.T("lblBreeding");	// TTTGAMEDEV-1883 update breed button text to generic breeding
			}
		}
		else
		{
			Logger.Warning("NO ABILITY TO DO HORSE AUCTION");
		}
	}
	
	void GetUnlockStats()
	{
		int numBreedUnlocks = 0;
		int breedUnlockCount = 0;
		// Every premium horse counts toward the total and the unlocked ones toward the done count,
		// e.g. 3 unlocked of 8 shows "3/8".
		foreach (PremiumHorse premHorse in PremiumHorseManager.Instance.GetPremiumHorses())
		{
			numBreedUnlocks++;
			
			if (premHorse.isUnlocked)
			{
				breedUnlockCount++;
			}
		}
		
		BreedPatternsUnlockCount.text = breedUnlockCount + "/" + numBreedUnlocks;
		
		int numJockeySilkUnlocks = 0;
		int jockeySilkUnlockCount = 0;
		numJockeySilkUnlocks = RegionDataManager.Instance.MAX_REGIONS;
		// Counts regions 1 to MAX_REGIONS, the total shown.
		for (int i = 1; i <= numJockeySilkUnlocks; ++i)
		{
			if (RegionDataManager.Instance.DidCompleteChampionshipInRegion(i))
			{
				jockeySilkUnlockCount++;
			}
		}
		
		JockeySilkUnlockCount.text = jockeySilkUnlockCount + "/" + numJockeySilkUnlocks;
	}

	void UpdateHorseDetails(Horse curHorse)
	{
		// Foals show their name with a foal tag and a tier line that also names the breed; adults
		// and missing horses get a tier line only, with "SPECIAL" for tiers above MAX_REGIONS.
		if (curHorse != null && curHorse.lifeStage == Horse.LifeStage.FOAL)
		{
			CurHorseLabel.text = curHorse.name + " (" + iLoc.T("FOAL") + ")";
			CurTierLabel.text = iLoc.T("TIER") + " " + TierFromViewingIdx() + " " + iLoc.T(curHorse.breed);
		}
		else if(curHorse != null && curHorse.lifeStage == Horse.LifeStage.ADULT)
		{
			CurHorseLabel.text = curHorse.name;
			if(TierFromViewingIdx() > RegionDataManager.Instance.MAX_REGIONS)
			{
				CurTierLabel.text = "SPECIAL";
			}
			else
			{
				CurTierLabel.text = iLoc.T("TIER") + " " + TierFromViewingIdx();
			}
		}
		else
		{
			CurHorseLabel.text = iLoc.T("TBD");
			if(TierFromViewingIdx() > RegionDataManager.Instance.MAX_REGIONS)
			{
				CurTierLabel.text = "SPECIAL";
			}
			else
			{
				CurTierLabel.text = iLoc.T("TIER") + " " + TierFromViewingIdx();
			}
		}

		// Remove stats for region that we are locked out of
		if(curHorse != null && curHorse.lifeStage == Horse.LifeStage.ADULT && RegionDataManager.Instance.GetIsRegionLocked(TierFromViewingIdx())==false)
		{
			// total earnings
			TotalEarningsLabel.text = iLoc.T("statTotalEarnings") + ": $" + curHorse.stats.totalEarnings.ToString("#,0");
			
			// races
			TotalRacesLabel.text = iLoc.T("statTotalRaces") + ": " + curHorse.stats.starts.ToString();
			
			// finishes
			FinishesLabel.text = iLoc.T("statFinishes") + ": " 
				+ curHorse.stats.firsts.ToString() + " (" + iLoc.T("place1") + "), "
				+ curHorse.stats.seconds.ToString() + " (" + iLoc.T("place2") + "), "
				+ curHorse.stats.thirds.ToString() + " (" + iLoc.T("place3") + ")";
			
			// horse value
			HorseValueLabel.text = iLoc.T("statHorseValue") + ": $" + curHorse.stats.horseValue.ToString("N0");
			
			// fastest full time
			string fastestFullStr = iLoc.T("TBD");
			// A time of 999 or more is treated as not yet set and shown as TBD; smaller times use
			// the "F" fixed-point format.
			if(curHorse.stats.fastestFull < 999f)
			{
				fastestFullStr = curHorse.stats.fastestFull.ToString("F");
			}
			FastestFullLabel.text = iLoc.T("statFastestFull") + ": " + fastestFullStr + "s";
			
			// fastest sprint time
			string fastestSprintStr = "TBD";
			if(curHorse.stats.fastestSprint < 999f)
			{
				fastestSprintStr = curHorse.stats.fastestSprint.ToString("F");
			}
			FastestSprintLabel.text = iLoc.T("statFastestSprint") + ": " + fastestSprintStr + "s";
		}
		else
		{
			// Foals, missing horses and locked regions get blank stat lines, so no earlier horse's
			// numbers stay on screen.
			TotalEarningsLabel.text = string.Empty;
			TotalRacesLabel.text = string.Empty;
			FinishesLabel.text = string.Empty;
			HorseValueLabel.text = string.Empty;
			FastestFullLabel.text = string.Empty;
			FastestSprintLabel.text = string.Empty;
		}
	}

	public void OnBreedingSelect(GameObject btn)
	{
		FoalManager.Instance.HideFoalPoppit();

		if(AudioManager.instance != null)
			AudioManager.instance.PlayButtonSound();

		PopupButton okButton = new PopupButton("OKAY", gameObject, null, Color.clear);
		string msg;

		// Only breeding mode is handled; Initialize always sets that mode, so this branch is the
		// one taken.
		if(_breedingButtonType == BreedingButtonType.BREEDING)
		{
			// Tiers 10 and 101 get fixed refusal messages before any horse lookup happens.
			if(TierFromViewingIdx() == 10)
			{
				msg = "No new horses available at the end of the game.";
				ScreenManager.Instance.CreateFTUEPopup(
					iLoc.T("INFORMATION"),
					iLoc.T("popupBreedingNotAvailable") + " " + msg,
					okButton, false, false);
			}
			else if(TierFromViewingIdx() == 101)
			{
				msg = "Breeding not allowed with horses in Race Season.";
				ScreenManager.Instance.CreateFTUEPopup(
					iLoc.T("INFORMATION"),
					iLoc.T("popupBreedingNotAvailable") + " " + msg,
					okButton, false, false);
			}
			else
			{
				// The next page's tier is the one a new foal would fill; on the last page the
				// lookup falls back to tier 1.
				int nextRunTier = TierFromViewingIdx(_viewingRegionIdx + 1);
				Horse nextRunHorse = UserHorseManager.GetHorseByTier(nextRunTier);
				Horse curHorse = UserHorseManager.GetHorseByTier(TierFromViewingIdx());

				UIUtils.PunchScale(btn);

				// Breeding is only offered while the next tier's horse is not yet born and the
				// current tier's horse is an adult.
				if(nextRunHorse != null && nextRunHorse.lifeStage == Horse.LifeStage.UNBORN)
				{
					if(curHorse!=null && curHorse.lifeStage == Horse.LifeStage.ADULT)
					{
						// Both the viewing region and CUR_REGION are set to this page's tier
						// before the breeding screen opens.
						RegionDataManager.Instance.ChangeCurViewingRegion(TierFromViewingIdx());
						RegionDataManager.Instance.CUR_REGION = TierFromViewingIdx();
						ScreenManager.Instance.ShowHorseBreedingScreen(false);	
					}
					else
					{
						msg = "You need an adult tier " + TierFromViewingIdx() + " horse.";
						ScreenManager.Instance.CreateFTUEPopup(
							iLoc.T("INFORMATION"),
							iLoc.T("popupBreedingNotAvailable") + " " + msg,
							okButton, false, false);
					}
				}
				else
				{
					msg = iLoc.T("alreadyBredNextRegionHorse") + " " + nextRunTier + ".";
					ScreenManager.Instance.CreateFTUEPopup(
						iLoc.T("INFORMATION"),
						iLoc.T("popupBreedingNotAvailable") + " " + msg,
						okButton, false, false);
				}
			}
		}
	}

	public void OnUpgradeSelect(GameObject btn)
	{
		// Stores the page's tier as both the viewing region and the current region before the
		// screen switch, as OnAppearanceSelect also does.
		RegionDataManager.Instance.ChangeCurViewingRegion(TierFromViewingIdx());
		RegionDataManager.Instance.CUR_REGION = TierFromViewingIdx();

		FoalManager.Instance.HideFoalPoppit();

		if(AudioManager.instance != null)
			AudioManager.instance.PlayButtonSound();

		UIUtils.PunchScale(btn);
		StartCoroutine(LoadScreenWithDelay(Screens.SCREEN_UPGRADES));
	}

	public void OnAppearanceSelect(GameObject btn)
	{
		RegionDataManager.Instance.ChangeCurViewingRegion(TierFromViewingIdx());
		RegionDataManager.Instance.CUR_REGION = TierFromViewingIdx();

		FoalManager.Instance.HideFoalPoppit();

		if(AudioManager.instance != null)
			AudioManager.instance.PlayButtonSound();

		UIUtils.PunchScale(btn);

		StartCoroutine(LoadScreenWithDelay(Screens.SCREEN_HORSEAPPEARANCE));
	}

	IEnumerator LoadScreenWithDelay(string screenName, float delay = 0.4f)
	{
		// The default 0.4 s wait lets the punch scale and button sound play before the new screen
		// is initialized.
		yield return new WaitForSeconds(delay);
		ScreenManager.Instance.InitializeNewScreen(screenName,"TWEEN_NONE");
	}



	void OnDestroy()
	{
		// Undoes the Activate call made in Awake.
		if (_userCameraControl != null)
			_userCameraControl.Deactivate();
	}

	// Camera Mode ON
	public void ToggleCameraMode()
	{
		UIUtils.PunchScale(CameraButton);
		AudioManager.instance.PlayButtonSound();

		// Camera mode moves the button up to y = 85, shows the close icon and fades the panel to
		// 0; leaving camera mode restores the stored y and fades the panel back to 1.
		_inCameraMode = !_inCameraMode;

		CamIconCamera.SetActive(!_inCameraMode);
		CamIconClose.SetActive(_inCameraMode);

		float alphaTarget = 0f;
		if(_inCameraMode)
		{
			CameraButton.transform.DOLocalMoveY(85f, 0.3f);
		}
		else
		{
			CameraButton.transform.DOLocalMoveY(_defaultCamButtonPos.y, 0.3f);
			alphaTarget = 1f;
		}

		// Killing the previous alpha tween keeps two tweens from driving PrimaryPanel.alpha at
		// once when the button is pressed quickly.
		_alphaTween.Kill();
		_alphaTween = DOTween.To(() => PrimaryPanel.alpha, x => PrimaryPanel.alpha = x, alphaTarget, 0.5f);
	}

	private void OnViewBreedingUnlocks()
	{
		// The popup was deactivated in Start, so it is activated before a panel is chosen.
		UnlockStatusPopup.SetActive(true);
		_unlockProgressListPopupScript.ShowBreedingPanel();
	}

	private void OnViewJockeySilkUnlocks()
	{
		UnlockStatusPopup.SetActive(true);
		_unlockProgressListPopupScript.ShowJockeySilkPanel();
	}
}
