using UnityEngine;

/// <summary>
/// Zooms its camera so the target keeps the same size in view however far away it is.
/// </summary>
public class TargetFieldOfView : MonoBehaviour
{
	public Transform Target;
	/// <summary>
	/// Height in world units that fills the view at the target.
	/// </summary>
	public float FramedSize = 10f;

	private Camera _camera;

	void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	public void SetTarget(Transform target)
	{
		Target = target;
	}

	void LateUpdate()
	{
		if (Target != null)
		{
			float dist = Vector3.Distance(transform.position, Target.position);
			_camera.fieldOfView = 2f * Mathf.Atan2(FramedSize * 0.5f, dist) * Mathf.Rad2Deg;
		}
	}
}
