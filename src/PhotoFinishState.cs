using UnityEngine;

//Photo Finish State
public class PhotoFinishState : MonoBehaviour {

	public static PhotoFinishState Instance;
	private bool _isActive;
	/// <summary>
	/// Reset in StateStart, so each photo finish counts from 0.
	/// </summary>
	private float elapsed;
	
	private void Awake() {
		Instance = this;
		
		_isActive = false;
	}
	
	void Start() {
	    GameplayCameraManager.Instance.SetShakeIntensity( 0.0015f );
	}
	
    void Update() {
        
        if(_isActive) {
		    elapsed += Time.deltaTime;
		    
		    // Time.deltaTime is scaled, so at 0.15 time scale this takes about 6.7 times longer in
		    // real time than PHOTO_FINISH_TIME.
		    if(elapsed > Tunables.PHOTO_FINISH_TIME) {
		        _isActive = false;
		        
		        TTUtils.SetTimeScale( 1.0f );
		    }
		}
	}
	
	//Public Accessors
	public void StateStart() {
	    _isActive = true;
	    elapsed = 0f;
	    
	    //Spook the Horses!
	    AudioManager.instance.StopAllSoundEffects();
	    AudioManager.instance.PlayZoomSound();
	    
	    //Setup timescale for slow-mo photo finish effect
	    TTUtils.SetTimeScale( 0.15f );
	}
	
	public void StateEnd() {
	    InGameCameraManager.Instance.DoCameraFlash();
		_isActive = false;
	}
}
