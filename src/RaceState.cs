using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Race State
public class RaceState : MonoBehaviour {

	public static RaceState Instance;
	private bool _isActive;
	
	private void Awake() {
		Instance = this;
		
		_isActive = false;
	}
	
	//Public Accessors
	public void StateStart() {
		// Runs over the next frames, so the HUD, running horses and gates appear after StateStart
		// returns and after _isActive is true.
		StartCoroutine (OffsetStart());
		
        //we use broadcast camera for full length races, or when the setting forces it. We check if the key is there so it doesn't read one when it doesn't need to
        if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL 
		    || (PlayerPrefs.HasKey( "setting.forcebroadcast" ) && PlayerPrefs.GetInt("setting.forcebroadcast") == 1)
		) {
            InGameCameraManager.Instance.SwitchToBroadcastCamera(true);
        } else {
            InGameCameraManager.Instance.SwitchToUserCamera();
        }
		
		//Item is spent
		AwardItemManager.DeductUseCountsForEquippedAwardItems(-1);
		
		//Schedule the hiding of the Gate Container
		Invoke("HideGateContainer", 3.5f);
		
		//Return to 1.0 f
		TTUtils.SetTimeScale( 1.0f );
		
		_isActive = true;
	}
	
	IEnumerator OffsetStart()
	{
		yield return new WaitForEndOfFrame();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_GAMEPLAYHUD, ScreenTweens.NONE, true);
				
		yield return new WaitForEndOfFrame();
		HorseManager.Instance.SetAllHorsesRunning();
		
		yield return new WaitForEndOfFrame();
		AudioManager.instance.PlayGallopSound();
		
		yield return new WaitForEndOfFrame();
		AudioManager.instance.PlayGateOpenSound();
    
		yield return new WaitForEndOfFrame();
		GateManager.Instance.OpenGates();
	}
	
	void HideGateContainer() {
        // The check on this catches a destroyed component, since Invoke can fire after the object
        // is gone.
        if (this != null && GateManager.Instance != null) {	
		    GateManager.Instance.MoveGateFromTrack();
		}
	}

	public void StateEnd() {
		_isActive = false;
	}
	
	public bool IsStateActive()  {
		return _isActive;
	}
	
}
