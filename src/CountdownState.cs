/*
 * Runs the countdown phase. StateStart puts the horses in the gate, opens the countdown screen
 * without a tween, marks the phase active and hides the HUD if one exists; StateEnd clears the
 * flag that IsStateActive reports.
 */
using UnityEngine;

//Countdown State
public class CountdownState : MonoBehaviour {

	public static CountdownState Instance;
	private bool _isActive;
	
	private void Awake() {
		Instance = this;
		
		_isActive = false;
	}
	
	//Public Accessors
	public void StateStart() {
		HorseManager.Instance.StickHorsesInGate();
		
		//Instantiate the Countdown UI Elements
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_COUNTDOWN, ScreenTweens.NONE);
		
		_isActive = true;
		
		if(HUDScript.Instance != null) {
			HUDScript.Instance.HideHUD();
		}
	}
	
	public void StateEnd() {
		_isActive = false;
	}
	
	public bool IsStateActive()  {
		return _isActive;
	}
}
