/*
 * Begins the race intro. It fades the camera in, picks an intro screen and audio cue from the
 * active mission's type, then sets up the finish line and track direction. For an online stakes
 * mission the horses are not walked to the gate; every other type walks them there first. StateEnd
 * closes the intro camera if one is present, and IsStateActive reports the flag held between
 * StateStart and StateEnd.
 */
using UnityEngine;

//Intro State
public class IntroState : MonoBehaviour {

	public static IntroState Instance;
	private bool _isActive;
	
	private void Awake() {
		Instance = this;
		
		_isActive = false;
	}
	
	//Public Accessors
	public void StateStart() {
		TTCameraFade.DoFadeIn ();
	
	    if( ScreenManager.Instance != null ) {
	        if( HUDScript.Instance != null ) {
	            HUDScript.Instance.HideHUD();
	        }
	        
	        Mission mission = UserDataManager.Instance._activeMission;
	        // Online stakes missions get their own intro screen and the bugle, and they skip the
	        // walk to the gate that every other mission type starts.
	        if (mission.type == "onlinestakes") {
	            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_ONLINERACEINTRO, "TWEEN_NONE", true);
	            
	            //Play Bugle Music
	            if( AudioManager.instance != null ) {
	                AudioManager.instance.PlayBugleSound();
	                AudioManager.instance.StopBackgroundMusic();
	            }
	        } else {
	            HorseManager.Instance.StartHorsesWalkingToGate();
	            
	            //Instantiate the Intro UI Elements
	            if(mission.type == "major")
	            {
	                ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORRACEINTRO, "TWEEN_NONE", true);
	                AudioManager.instance.PlayWinStinger();
	            }
	            else if(mission.type == "seasonal" && mission.idx % 25 == 0)
	            {
	                ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAJORRACEINTRO, "TWEEN_NONE", true);
	                AudioManager.instance.PlayWinStinger();
	            }
	            else
	            {
	                ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_RACEINTRO, "TWEEN_NONE", true);
	            
	                //Play Bugle Music
	                if( AudioManager.instance != null ) {
	                    AudioManager.instance.PlayBugleSound();
	                    AudioManager.instance.StopBackgroundMusic();
	                }
	            }
	        }
	    }
	    
	    SetupRaceLength();
		
		_isActive = true;
		
		// A reverse-direction mission mirrors the engine on the X axis and reverses the gate
		// frame. This check runs after SetupRaceLength, outside the ScreenManager check above.
		if(UserDataManager.Instance._activeMission.direction == RaceType.Direction.REVERSE)
		{
			ScreenManager.Instance.SetEngineXScale(-1.0f);
			EnvironmentEffectsManager.Instance.ReverseGateFrame();
		}
	}
	
	/*
     * In the event that a breeding race is less than the full distance, the finish line is activated. 
	 */
	void SetupRaceLength() {
	    if(UserDataManager.Instance != null) {
	        RaceType.RaceLength raceLength = UserDataManager.Instance._activeMission.length;
	        // Any length other than FULL activates the finish line. FULL explicitly deactivates
	        // it, so an earlier shorter race's active finish line does not carry over.
	        if(raceLength != RaceType.RaceLength.FULL) {
	            FinishLine.Instance.Activate();
            } else {
                FinishLine.Instance.Deactivate();
	        }
	    }
	}
	
	public void StateEnd() {
        if( IntroCameraManager.Instance != null ) {
		    IntroCameraManager.Instance.Finish();
		}
		
		_isActive = false;
	}
	
	public bool IsStateActive()  {
		return _isActive;
	}
}
