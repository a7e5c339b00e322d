using UnityEngine;
using System.Collections;
using PhotoFinish;

/// <summary>
/// Runs the race stages in order; each SetState ends the old stage, starts the new one, then raises
/// OnStateChanged.
/// </summary>
public class InGameFlowManager : MonoBehaviour {
		public static InGameFlowManager Instance;

		public delegate void FlowChangeHandler(InGameFlowManager.FlowState newState);
		public static event FlowChangeHandler OnStateChanged;

		public enum FlowState
		{
				Intro,
				Countdown,
				Race,
				PhotoFinish,
				RaceEnd,
				PostRace
		}

		private FlowState _curState;
		/// <summary>
		/// Default 1 keeps Resume sane if it runs before Pause.
		/// </summary>
		private float _origTimeScale = 1.0f; // original time scale before we paused. Need this to restore the time scale after we resume.

		private bool _isPaused;
		private float _origScreenshake;

		public static void RaiseStateChanged (FlowState newState)
		{
				// Qualify event
				if (OnStateChanged != null) {
						// Perform event
						OnStateChanged (newState);
				}
		}

		void Awake ()
		{
				Instance = this;

				PhotoFinish.Storage.PersistentData.SetIsGameplayActive(true);
				
		}

		public void Initialize ()
		{
			SetState(FlowState.Intro);
			Helpers.instance.ALLOW_UPGRADE_PROMPTS = true;
			Helpers.instance.ALLOW_BREEDING_PROMPTS = true;
		}

		public void SetState (FlowState state)
		{
				_curState = state;

				HandleStateChange ();
				
				RaiseStateChanged (state);
		}

		void HandleStateChange ()
		{
				if (_curState == FlowState.Intro) {
						BeginIntroState ();
				} else if (_curState == FlowState.Countdown) {
						BeginCountdownState ();
				} else if (_curState == FlowState.Race) {
						BeginRaceState ();
				} else if (_curState == FlowState.PhotoFinish) {
						BeginPhotoFinishState ();
				} else if(_curState == FlowState.RaceEnd){
						BeginRaceEndState ();
				} else if(_curState == FlowState.PostRace){
						BeginPostRaceState ();
				}
		}

		// INTRO-to-CDOWN ------------------------
		void BeginIntroState(){
			// Ends the race-end stage first so a restarted race starts clean.
			RaceEndState.Instance.StateEnd();
			Logger.Info("BeginIntroState()", "cyan");
			IntroState.Instance.StateStart();
		}
			
		void BeginCountdownState ()
		{
				IntroState.Instance.StateEnd ();

				Logger.Info("BeginCountdownState()", "cyan");
				
				CountdownState.Instance.StateStart ();
				
				// Stake is paid when the countdown starts. A premium bet also starts the all-in
				// cooldown, saved as a string in PlayerPrefs.
				if (UserDataManager.Instance._activeMission.wager != null)
				{
					ResourceManager.Instance.DeductCash (UserDataManager.Instance._activeMission.wager.BetAmount, "online_stakes", "race_wager");
					
					int premiumCost = UserDataManager.Instance._activeMission.wager.PremiumCost;
					if (premiumCost > 0)
					{
						ResourceManager.Instance.DeductPremium(premiumCost, "online_stakes", "race_wager");

						TTDateTime newCooldown = TTDateTime.Now.AddMinutes(TTRuntime.Instance.Variables.allInBetCooldownInMinutes);
						PlayerPrefs.SetString(PlayerPrefKeys.AllInCooldownTime, newCooldown.ToString());
					}
					
					// Count the wager attempt
					UserDataManager.Instance.userData.wagerAttempts++;
				}
		}

        // CDOWN-to-RACE ------------------------
        void BeginRaceState()
        {
            CountdownState.Instance.StateEnd();
            Logger.Info("BeginRaceState()", "cyan");

            RaceState.Instance.StateStart();
        }

		// RACE--to-PHOTOFINISH ------------------------
		void BeginPhotoFinishState(){
			RaceState.Instance.StateEnd ();
			Logger.Info("BeginPhotoFinishState()", "cyan");

			PhotoFinishState.Instance.StateStart ();
		}

		// PHOTOFNSH-to-RACEEND -- order is important, here
		void BeginRaceEndState(){
			PhotoFinishState.Instance.StateEnd();
			Logger.Info("BeginRaceEndState()", "cyan");
			
			
			RaceEndState.Instance.StateStart ();
		}

		// RACEEND-to-POSTRACE -- order is important, here
		void BeginPostRaceState(){
			RaceEndState.Instance.StateEnd();
			Logger.Info("BeginPostRaceState()", "cyan");
				
			PostRaceState.Instance.StateStart();
			AudioManager.instance.PlayBackgroundMusic();
		}

	// This function was taken out of post race because it takes a while to get through, but we still want loading to be instant and visuals taken care of by then.. 
	public void LoadWinnersCircle()
	{
		StartCoroutine(DoWinnersCircleStagedLoad());
	}
		// Staged load of things that were happening in the PostRace state end function, which would hold up the rest of the loading
		IEnumerator DoWinnersCircleStagedLoad()
		{
			WinnersCircleHelper wcHelper = FindObjectOfType<WinnersCircleHelper>();
			if(wcHelper != null)
			{
				HorseController userHorse = HorseManager.Instance.GetUserHorseController();

				// Wait for a frame so that the winner's circle is loaded and visible
				yield return new WaitForEndOfFrame();
				
				wcHelper.PutUserHorseInWinnersCircle(userHorse.GetHorse());

				// Hide avatar now that we're done
				GameObject derbyTrack2 = GameObject.Find("DerbyTrack2");
				if(derbyTrack2 != null)
				{
					derbyTrack2.SetActive(false);
				}
				ScreenManager.Instance.HideEngineTexture();

			}
		}


// called via link in loading screen
		// order is important, here. POST to Main
		public void Finish (string screenToLoad = ""){
			// With no screen given, seasonal and training missions go to the live event screen and
			// all others go to the map.
			if(screenToLoad == string.Empty || screenToLoad == null)
			{
				if(UserDataManager.Instance._activeMission.type == "seasonal" || UserDataManager.Instance._activeMission.type == "training")
				{
					screenToLoad = Screens.SCREEN_LIVE_EVENT;
				}
				else
				{
					screenToLoad = Screens.SCREEN_MAP;
				}
			}
			// Restores normal speed, since the game may have been paused at time scale 0.
			TTUtils.SetTimeScale (1.0f);
			
			if(TTNetworkTester.IsOnline())
			{
				TTDynamicData.LoadDynamicDataFromWeb(); // let's do this again because global jups percentage may have changed since we left the load screen, and we want our region jups to be updated
				
			}// If we are offline, then the data from the cloud won't sync until we can connect again, if we didn't already
			
			// The post-race stage has to end before the HUD updates and the next scene is queued.
			PostRaceState.Instance.StateEnd ();
			

			HUDScript.Instance.DoHUDUpdate ();
			HUDScript.Instance.ShowHUD ();

			Helpers.instance.SCENE_TO_LOAD = "Main";
			
			if(!Helpers.instance.IS_DEBUG_RACE)
			{
			// Unlock any hidden mission regions if we have enough regions unlocked up to that point
			Helpers.CheckForRegionUnlock ();
			}
			Helpers.instance.FORCE_SCREEN_LOAD = screenToLoad;
			if(screenToLoad == Screens.SCREEN_LIVE_EVENT)
			{
				ScreenManager.Instance.SetBackgroundVisibility (true, BackgroundManager.Backgrounds.WINNERS_CIRCLE);
			}
			else
			{
				ScreenManager.Instance.SetBackgroundVisibility (true, BackgroundManager.Backgrounds.NORMAL);
			}
			ScreenManager.Instance.InitializeNewScreen (Screens.SCREEN_LOADING_NOIMAGE, "TWEEN_NONE"); 
			
			ScreenManager.Instance.ShowEngineTexture();
		}

		public FlowState GetState ()
		{
				return _curState;
		}

		void Update()
		{
			// check for pause
			if (Input.GetKeyUp (KeyCode.Escape)) 
			{
				TogglePause();
			}
		}

		/// <summary>
		/// Pause and Resume also set _isPaused, so a direct call keeps the toggle in step.
		/// </summary>
		public void TogglePause()
		{
			if (_isPaused) 
			{
				_isPaused = false;
				Resume();
			}
			else 
			{
				_isPaused = true;
				Pause();
			}
		}

		public void Pause()
		{
			_isPaused = true;

			// keep horses running on screen
			HorseManager.Instance.PauseAllHorsePhysics();

			// save this stuff to resume later
			_origScreenshake = GameplayCameraManager.Instance.SHAKE_INTENSITY;

			// Saved so that Resume brings back a boosted time scale, not just 1.
			_origTimeScale = Time.timeScale; // the current timescale will probably be 1, unless the player triggered a restart of the race while boosting


			// turn off cam shake
			GameplayCameraManager.Instance.SetShakeIntensity(0);

			// pull up popup
			PopupButton leftButton = new PopupButton((LocalizationKey)"RESUME", this.gameObject, "Resume");
			PopupButton rightButton = new PopupButton((LocalizationKey)"EXIT RACE", this.gameObject, "QuitRace");
			string popupTitle = iLoc.T((LocalizationKey)"PAUSED");
			string popupMessage = iLoc.T((LocalizationKey)"What would you like to do?");
			// Time only stops in OnPause, the popup callback, so freezing does not block the popup
			// from being made.
			ScreenManager.Instance.CreatePopup(popupTitle, popupMessage, false, leftButton, rightButton, OnPause);
		}

		public void QuitRace()
		{
			// has to happen before we change user data!
			TTAnalyticsManager.Instance.TrackRaceEvent(TTEventNames.RaceAction.Quit, null, null, true); 

			AudioManager.instance.StopAllSoundEffects();

			// So that the audio doesn't bleed into the next screen
			AudioManager.instance.UnmuteAll();

			Finish(string.Empty);
		}

		public void OnPause()
		{
			// no longer running
			TTUtils.SetTimeScale(0);
			
			AudioManager.instance.MuteAll();
		}

		public void Resume()
		{
			_isPaused = false;

			// resume race action
			HorseManager.Instance.ResumeAllHorsePhysics();

			AudioManager.instance.UnmuteAll();
				
			// turn shake back on
			GameplayCameraManager.Instance.SetShakeIntensity(_origScreenshake);

			TTUtils.SetTimeScale(_origTimeScale);
		}

}
