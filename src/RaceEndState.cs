using UnityEngine;

//Race End State
public class RaceEndState : MonoBehaviour {

	public static RaceEndState Instance;
	private bool _isActive;
	
	private void Awake() {
		Instance = this;
		
		_isActive = false;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	//Public Accessors
	public void StateStart() {
		//Return to 1.0 f
		TTUtils.SetTimeScale( 1.0f );
		
		//Instantiate the Post Race UI Elements
		if(ScreenManager.Instance != null) {
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_RACEFINISHBRIEF, ScreenTweens.TWEEN_LEFT);
			// Without a ScreenManager the state never becomes active, though the time scale is
			// still reset.
			_isActive = true;
		}
	}
	
	public void StateEnd() {
		_isActive = false;
	}
	
	public bool IsStateActive()  {
		return _isActive;
	}
}
