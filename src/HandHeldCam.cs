using UnityEngine;

/// <summary>
/// Makes a camera look like it is held by hand: it keeps its target in view and, while swaying, drifts
/// gently around that view.
/// </summary>
public class HandHeldCam : MonoBehaviour
{
	public Transform Target;
	public float SwayDegrees = 0.5f;
	public float SwaySpeed = 1f;

	private bool _sway = true;
	private Quaternion _baseRotation;

	void Awake()
	{
		_baseRotation = transform.localRotation;
	}

	public void SetTarget(Transform target)
	{
		Target = target;
	}

	public void SetSway(bool sway)
	{
		_sway = sway;
	}

	void LateUpdate()
	{
		if (Target != null)
		{
			transform.LookAt(Target);
		}
		else
		{
			transform.localRotation = _baseRotation;
		}

		if (_sway)
		{
			float t = Time.time * SwaySpeed;
			transform.Rotate(Mathf.Sin(t) * SwayDegrees, Mathf.Sin(t * 0.7f + 1f) * SwayDegrees, 0f);
		}
	}
}
