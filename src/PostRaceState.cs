using UnityEngine;

//Post Race State
public class PostRaceState : MonoBehaviour {

	public static PostRaceState Instance;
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
		//Instantiate the UI Elements
	    ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_RACEFINISHFULL, "TWEEN_NONE", true);
		
		_isActive = true;
	}
	
	public void StateEnd() {
		_isActive = false;
	}
	
	public bool IsStateActive()  {
		return _isActive;
	}
	
}
