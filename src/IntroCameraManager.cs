/*
 * Plays a chain of intro camera moves before a race and removes itself once the race starts. Start
 * picks cameras by mission type. Online stakes races only turn on the online camera. Major races
 * use the major array, in forward or reversed order at random. Other races use the normal array
 * after a short delay. Each CameraMover completion event moves _curCamera forward and starts the
 * next mover, so the chain loops until OnRaceStart calls Finish. Finish unsubscribes, stops each
 * mover and destroys this object.
 */
using UnityEngine;

using System.Collections;

using System;

public class IntroCameraManager : MonoBehaviour
{
	public static IntroCameraManager Instance;
	public CameraMover[] IntroCameras;
	public CameraMover[] MajorRaceIntroCameras;

	[Header("Online Camera Stuff")]
	public GameObject OnlineCamera;
	public HandHeldCam Handheld;
	public TargetFieldOfView TargetFov;


	private bool _introSequenceRunning;
	private int _curCamera;

	private CameraMover[] _camerasForRaceType;

	public GameObject RainEffect;

	void Awake()
	{
		Instance = this;

		OnlineCamera.SetActive(false);

		// The event is static, and Finish is the only place that removes this handler.
		CameraMover.OnCameraMoveComplete += HandleOnCameraMoveComplete;

		_introSequenceRunning = true;
	}

	void Start()
	{
		var curMission = UserDataManager.Instance._activeMission;

		if(curMission.type == "onlinestakes")
		{
			OnlineCamera.SetActive(true);
		}
		else if(curMission.type == "major" || TimedSeasonManager.IsRaceAMajor(curMission))
		{
			// A roll over 50 out of 0 to 100 gives about even odds of playing the major cameras in
			// reverse order.
			if(UnityEngine.Random.Range(0f,100f) > 50f)
			{
				_camerasForRaceType = Reversed(MajorRaceIntroCameras);
			}
			else
			{
				_camerasForRaceType = MajorRaceIntroCameras;		
			}

			StartCurCamera();
		}
		else
		{
			_camerasForRaceType = IntroCameras;
			StartCoroutine(DelayedStart());
		}
	}

	CameraMover[] Reversed(CameraMover[] cams)
	{
		var reversed = new CameraMover[cams.Length];
		for(int i = 0; i < cams.Length; i++)
		{
			reversed[cams.Length - i - 1] = cams[i];
		}

		return reversed;
	}

	IEnumerator DelayedStart()
	{
		// Waits 0.02 seconds before looking up UserHorseContainer; if the object exists by then,
		// the first camera is moved to its x position.
		yield return new WaitForSeconds(0.02f);
		
		var userHorse = GameObject.Find("UserHorseContainer");
		
		if(userHorse != null)
		{
			_camerasForRaceType[0].OverrideXPos(userHorse.transform.position.x);
		}
		StartCurCamera();
	}

	public void LookAtHorseController(HorseController controller)
	{
		Handheld.SetTarget(controller.nose.transform);
		TargetFov.SetTarget(controller.nose.transform);
	}

	public void OnRaceStart()
	{
		// This guard makes sure Finish runs at most once from this path.
		if(_introSequenceRunning)
		{
			_introSequenceRunning = false;
			Finish();
		}
	}

	void HandleOnCameraMoveComplete (CameraMover mover)
	{
		// The index can run past the end here; StartCurCamera wraps it back to 0.
		_curCamera ++;

		StartCurCamera();
	}

	public void MoveRainToCurCamera()
	{
		if(RainEffect != null && _camerasForRaceType[_curCamera] != null)
		{
			RainEffect.transform.SetParent( _camerasForRaceType[_curCamera].transform);
			RainEffect.transform.localPosition = new Vector3( 0,25,0);
		}
	}

	void StartCurCamera()
	{
		var count = _camerasForRaceType.Length;
		// Example: with 3 cameras, finishing camera 2 sets the index to 3, which resets to 0, so
		// the chain starts over.
		if(count <= _curCamera)
		{
			_curCamera = 0;
		}		

		var mover = _camerasForRaceType[_curCamera];

		if(mover != null)
		{
			MoveRainToCurCamera();
			mover.gameObject.SetActive(true);
			mover.StartMoving();

			var bokeh = mover.gameObject.GetComponent<HexBokeh>();

			if(bokeh != null)
			{
				// The HexBokeh component on the camera object is switched off each time that
				// camera starts.
				bokeh.enabled = false;
			}
		}
	}

	public void Finish()
	{
		if(CameraMover.OnCameraMoveComplete != null)
		{
			CameraMover.OnCameraMoveComplete -= HandleOnCameraMoveComplete;
		}

		if(_camerasForRaceType != null)
		{
			foreach(var mover in _camerasForRaceType)
			{
				if(gameObject != null && gameObject.activeSelf && mover != null)
				{
					mover.StopAndKill();
				}
			}
		}

		if(gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
