/*
 * Drives the race camera through InGameFlowManager's state changes. On Countdown it picks the
 * broadcast or user camera, it enables input once the Race starts, it zooms in for the photo
 * finish, and after the race it fades to a fixed results pose. Update eases the field of view
 * toward targetFov, keeps the camera aimed at FollowTarget and applies arrow-key, shift-key and
 * drag movement, and LateUpdate then adds random shake scaled by SHAKE_INTENSITY.
 */
using UnityEngine;
using DG.Tweening;

public class GameplayCameraManager : MonoBehaviour
{
	public static GameplayCameraManager Instance;

	public delegate void CamSwipeHandler();
	public static event CamSwipeHandler OnCameraSwiped;
	public static void RaiseCameraSwiped()
	{
		if (OnCameraSwiped != null)
		{
			OnCameraSwiped();
		}
	}

	public Camera GameplayCamera;
	public GameObject FollowTarget;
	public Transform Parent;
	public float SHAKE_INTENSITY = 0.003f;

	bool _allowUserInput;
    bool _isBeingPressed;
	Vector3 _pressTouchPos;
	float _dragAmount;

    float targetFov = 30f;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SetShakeIntensity(0f);

		transform.SetParent(Parent);
		TTUtils.ResetToZero(transform);

		transform.position = new Vector3(-281f, transform.position.y, transform.position.z);
		
		InGameFlowManager.OnStateChanged += HandleOnStateChanged;
	}

	void HandleOnStateChanged (InGameFlowManager.FlowState newState)
	{
		if (newState == InGameFlowManager.FlowState.Countdown)
		{
			IntroCameraManager.Instance.OnRaceStart();
			
			// Full-length races, or the setting.forcebroadcast preference set to 1, use the
			// broadcast camera; otherwise the user camera is moved into position and used.
			if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL || (PlayerPrefs.HasKey("setting.forcebroadcast")
			    && PlayerPrefs.GetInt("setting.forcebroadcast") == 1))
			{
				InGameCameraManager.Instance.SwitchToBroadcastCamera();	
			}
			else
			{
				MoveIntoPosition();
				InGameCameraManager.Instance.SwitchToUserCamera();
			}
		}

		if (newState == InGameFlowManager.FlowState.Race)
		{
			SetShakeIntensity(0.005f);
			_allowUserInput = true;
		}

		if (newState == InGameFlowManager.FlowState.PhotoFinish)
		{
			_allowUserInput = false;
			
			DoPhotoFinishZoom();
		}

		if (newState == InGameFlowManager.FlowState.RaceEnd)
		{
			ResetZoom();
		}

		if (newState == InGameFlowManager.FlowState.PostRace)
		{
			// Fades out over 0.2 s; when that finishes it starts the fade-in and schedules
			// DoResultsScreenCamera 0.2 s later, by name, through Invoke.
			TTCameraFade.DoFadeOut(0.2f, () => 
			                       {
				TTCameraFade.DoFadeIn(0.2f);
				Invoke("DoResultsScreenCamera", 0.2f);
			});
		}
    }
	
	void OnDestroy()
	{
		InGameFlowManager.OnStateChanged -= HandleOnStateChanged;
    }

	public void DoResultsScreenCamera()
	{
		HorseManager.Instance.SetAllHorsesDone();
		
		SetShakeIntensity(0f);
		
		transform.localPosition = new Vector3(3.65f, -5.07f, -6.42f);
		transform.localRotation = Quaternion.Euler(new Vector3(-12.79437f, 32.60798f, 0.0f));
		targetFov = 20.0f;
		FollowTarget.transform.localPosition = new Vector3(0f, 2.15f, 0.34f);
	}

	public void MoveIntoPosition()
	{
		GameplayCamera.enabled = true;
		float distToLead = Vector3.Distance(FollowTarget.transform.position, transform.position);
		Logger.Debug("DISTANCE TO TARGET = " + distToLead);
		// The distance to FollowTarget goes to MapRange with the ranges 15–33 and 0.5–2.0, and the
		// result is the local height tweened to over 2 seconds.
		float outputHeight = TTUtils.MapRange(distToLead, 15, 33, 0.5f, 2.0f);
		transform.DOLocalMoveY(outputHeight, 2f);
    }
	
	public void SetShakeIntensity(float intensity = 0.005f)
	{
		SHAKE_INTENSITY = intensity;
		SHAKE_INTENSITY = 0f;
    }
	
    public void DoPhotoFinishZoom()
    {
        targetFov = 18.0f;
    }

    public void ResetZoom()
    {
        targetFov = 30f;
    }

    void Update()
    {
        // The lerp factor is 20 × deltaTime, which is about 0.33 at 60 fps, so a third of the gap
        // closes each frame. Mathf.Lerp clamps the factor, so at 20 fps or slower the field of
        // view snaps at once.
        GameplayCamera.fieldOfView = Mathf.Lerp(GameplayCamera.fieldOfView, targetFov, 20 * Time.deltaTime);
        GameplayCamera.transform.LookAt(FollowTarget.transform);
		
		//MOVE CAM
		if(Input.GetKey(KeyCode.UpArrow))
		{
			transform.Translate(new Vector3(0, 0.08f, 0), Space.Self);
		}
		if(Input.GetKey(KeyCode.DownArrow))
		{
			transform.Translate(new Vector3(0, -0.08f, 0), Space.Self);
		}
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			transform.Translate(new Vector3(-0.05f, 0, 0), Space.Self);
		}
		if(Input.GetKey(KeyCode.RightArrow))
		{
			transform.Translate(new Vector3(0.05f, 0, 0), Space.Self);
		}
 
		if(Input.GetKeyDown(KeyCode.LeftShift))
		{
			targetFov--;
		}
		if(Input.GetKeyDown(KeyCode.RightShift))
		{
			targetFov++;
		}
		
		if(_allowUserInput)
		{
			if (Input.GetMouseButtonDown(0))
			{
				_pressTouchPos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
			}
			
			if (Input.GetMouseButton(0))
			{
				// The offset is measured from the press point, not from the last frame, so holding
				// the button still moves the camera by the same pressDiff / 10 every frame and
				// raises OnCameraSwiped each frame.
				float pressDiff = _pressTouchPos.x - UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition).x;
				_dragAmount = pressDiff / 10.0f;
                transform.Translate(new Vector3(_dragAmount, 0, 0), Space.Self);
                
                RaiseCameraSwiped();
            }
		}
    }
    void LateUpdate()
    {
        // Jitters the local position within a sphere of radius SHAKE_INTENSITY and nudges each raw
        // quaternion component by up to a fifth of that value.
        transform.localPosition += Random.insideUnitSphere * SHAKE_INTENSITY;
        transform.localRotation = new Quaternion(
			transform.localRotation.x + Random.Range(-SHAKE_INTENSITY,SHAKE_INTENSITY) * 0.2f, 
			transform.localRotation.y + Random.Range(-SHAKE_INTENSITY, SHAKE_INTENSITY) * 0.2f,
			transform.localRotation.z + Random.Range(-SHAKE_INTENSITY, SHAKE_INTENSITY) * 0.2f,
			transform.localRotation.w + Random.Range(-SHAKE_INTENSITY, SHAKE_INTENSITY) * 0.2f);
    }
}
