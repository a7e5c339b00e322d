using UnityEngine;

/// <summary>
/// Lets the player turn the barn view while active: a horizontal drag turns this camera rig about
/// the vertical axis. Deactivate puts the rig back as it was.
/// </summary>
public class TTUserCameraControl : MonoBehaviour
{
	public float DegreesPerPixel = 0.25f;

	bool _isActive;
	Quaternion _startRotation;
	Vector3 _lastMousePosition;

	public void Activate()
	{
		_isActive = true;
		_startRotation = transform.localRotation;
	}

	public void Deactivate()
	{
		_isActive = false;
		transform.localRotation = _startRotation;
	}

	void Update()
	{
		if (_isActive && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			transform.Rotate(0f, (Input.mousePosition.x - _lastMousePosition.x) * DegreesPerPixel, 0f, Space.World);
		}
		_lastMousePosition = Input.mousePosition;
	}
}
