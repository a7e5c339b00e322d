/*
 * Switches race views between one user camera and two broadcast cameras that take turns being
 * shown. OnTurnCollisions turns track events into a queued target position, and LateUpdate applies
 * it by swapping which broadcast camera is active. The rain effect is re-parented to whichever
 * camera becomes current, and switching modes raises OnCameraSwitched and changes the shadow
 * distance. Awake must run before any other method, since it sets the starting positions and the
 * move history.
 */
using UnityEngine;
using System.Collections;
using PhotoFinish;

public class InGameCameraManager : MonoBehaviour
{
	public static InGameCameraManager Instance;
	public delegate void SwitchHandler(bool isBroadcast);
	public static event SwitchHandler OnCameraSwitched;

	public Camera DefaultUserCamera;

	[Header("Broadcast Camera")]
	public Camera BroadcastCameraOne;
	public Camera BroadcastCameraTwo;
	public Transform StartPosition;
	public Transform FinishLinePosition;
	public Transform TurnOnePosition;
	public Transform TurnTwoPosition;
	public Transform BackStretchPosition;
	private Camera _activeBroadcastCamera;

	/// <summary>
	/// Names of the turn events already handled, so each of the four camera moves fires at most
	/// once; nothing here clears it.
	/// </summary>
	private ArrayList _cameraMoveHistory;


	[Header("Effects")]
	public PhotoFinishEffectScript FinishEffect;

	public GameObject RainEffect;

	private bool _isBroadcast;
	private bool _isTurnStart;
	private bool _isFinalTurn;
	private bool _isHomeStretch;
	private bool _isRaceOver;

	/// <summary>
	/// Set by OnTurnCollisions and consumed by LateUpdate; if two moves queue before LateUpdate
	/// runs, only the last _targetPos is used.
	/// </summary>
	private bool _isMoveQueued;
	private Vector3 _targetPos;


	public static void RaiseCameraSwitched(bool isBroadcast)
	{
		// Qualify event
		if (OnCameraSwitched != null)
		{
			// Perform event
			OnCameraSwitched(isBroadcast);
		}
	}


	void Awake()
	{
		Instance = this;

		// Both broadcast cameras start disabled but already placed, at the finish line and at turn
		// one, with camera one as the active one.
		BroadcastCameraOne.enabled = false;
		BroadcastCameraOne.transform.position = FinishLinePosition.position;
		BroadcastCameraTwo.enabled = false;
		BroadcastCameraTwo.transform.position = TurnOnePosition.position;

		_activeBroadcastCamera = BroadcastCameraOne;
		_cameraMoveHistory = new ArrayList();
	}

	public void SwitchToUserCamera()
	{
		DefaultUserCamera.enabled = true;
		BroadcastCameraOne.enabled = false;
		BroadcastCameraTwo.enabled = false;

		_isBroadcast = false;

		RaiseCameraSwitched(false);

		MoveRainToCamera(DefaultUserCamera);

		QualitySettings.shadowDistance = 200;
	}

	public void SwitchToBroadcastCamera(bool sway = true)
	{
		DefaultUserCamera.enabled = false;
		// Only the active broadcast camera is enabled; its partner stays off until LateUpdate
		// swaps them.
		_activeBroadcastCamera.enabled = true;

		_isBroadcast = true;

		MoveRainToCamera(_activeBroadcastCamera);

		BroadcastCameraOne.GetComponent<HandHeldCam>().SetSway(sway);
		BroadcastCameraTwo.GetComponent<HandHeldCam>().SetSway(sway);

		RaiseCameraSwitched(true);

		QualitySettings.shadowDistance = 775;
	}


	// isTurnStart - true if this is the start of a turn, 
	//               false if coming out of a turn
	public void OnTurnCollisions(bool isTurnStart, bool isFinalTurn)
	{
		_isTurnStart = isTurnStart;
		_isFinalTurn = isFinalTurn;

		// Only turn starts after the final turn has been left are blocked by _isRaceOver, so a
		// late first-turn entry then queues nothing.
		if (_isTurnStart && _isFinalTurn && !_cameraMoveHistory.Contains("enterFinalTurn"))  // entering the final turn
		{
			_cameraMoveHistory.Add("enterFinalTurn");

			_isMoveQueued = true;
			_targetPos = FinishLinePosition.position;
		}
		else if (_isTurnStart && !_isFinalTurn && !_isRaceOver && !_cameraMoveHistory.Contains("enterFirstTurn")) // entering the first turn
		{
			_cameraMoveHistory.Add("enterFirstTurn");

			// entering the first turn - should ONLY move if there is a mission
			if (UserDataManager.Instance != null && !UserDataManager.Instance._activeMission.isCompleted)
			{
				_isMoveQueued = true;
				_targetPos = BackStretchPosition.position;
			}
		}
		else if (!_isTurnStart && !_isFinalTurn && !_cameraMoveHistory.Contains("exitFirstTurn")) // exiting the first turn
		{
			_cameraMoveHistory.Add("exitFirstTurn");

			_isMoveQueued = true;
			_targetPos = TurnTwoPosition.position;
		}
		else if (!_isTurnStart && _isFinalTurn && !_cameraMoveHistory.Contains("exitFinalTurn")) // leaving the final turn
		{
			_cameraMoveHistory.Add("exitFinalTurn");

			_isRaceOver = true;
			_isMoveQueued = true;
			_targetPos = TurnOnePosition.position;
		}
	}

	void LateUpdate()
	{
		if (_isMoveQueued)
		{
			_isMoveQueued = false;

			// swap cameras, monitor in use lags by one frame.
			if (_activeBroadcastCamera == BroadcastCameraOne)
			{
				MoveRainToCamera(BroadcastCameraTwo);

				BroadcastCameraOne.transform.position = _targetPos;
				_activeBroadcastCamera = BroadcastCameraTwo;

				// Outside broadcast mode the swap still happens, but neither camera is enabled
				// until SwitchToBroadcastCamera.
				if (_isBroadcast)
				{
					BroadcastCameraTwo.enabled = true;
					BroadcastCameraOne.enabled = false;
				}
			}
			else
			{
				MoveRainToCamera(BroadcastCameraOne);

				BroadcastCameraTwo.transform.position = _targetPos;
				_activeBroadcastCamera = BroadcastCameraOne;

				if (_isBroadcast)
				{
					BroadcastCameraOne.enabled = true;
					BroadcastCameraTwo.enabled = false;
				}
			}
		}
	}




	public void ToggleCameras()
	{
		// Chooses by the user camera's enabled flag, not by _isBroadcast.
		if (DefaultUserCamera.enabled)
		{
			SwitchToBroadcastCamera();
		}
		else
		{
			SwitchToUserCamera();
		}
	}

	public void DoCameraFlash()
	{
		FinishEffect.DoEffect();
	}

	public bool IsBroadcastMode()
	{
		return _isBroadcast;
	}

	public void MoveRainToCamera(Camera camera)
	{
		if (RainEffect != null)
		{
			RainEffect.transform.parent = camera.transform;

			// In broadcast mode the rain is attached to the camera's field-of-view target when one
			// exists; otherwise it sits 200 units ahead of the camera.
			if (IsBroadcastMode())
			{
				if (camera.GetComponent<TargetFieldOfView>() != null && camera.GetComponent<TargetFieldOfView>().Target != null)
				{
					RainEffect.transform.parent = camera.GetComponent<TargetFieldOfView>().Target;
					RainEffect.transform.localPosition = new Vector3(0, 25, 0);
					RainEffect.transform.localScale = new Vector3(4.166667f, 0.1547988f, 5);
				}
				else
				{
					RainEffect.transform.localPosition = new Vector3(0, 25, 200);
				}
			}
			else
			{
				RainEffect.transform.localPosition = new Vector3(0, 25, 0);
			}
		}
	}


	/// <summary>
	/// Leaves _isBroadcast unchanged and raises no event.
	/// </summary>
	public void DisableAllCameras()
	{
		DefaultUserCamera.enabled = false;
		BroadcastCameraOne.enabled = false;
		BroadcastCameraTwo.enabled = false;
	}

}
