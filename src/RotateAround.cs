using UnityEngine;

/// <summary>
/// Once started, turns this object about its vertical axis, carrying its children round.
/// </summary>
public class RotateAround : MonoBehaviour
{
	public float DegreesPerSecond = 30f;

	bool _isRotating;

	public void StartRotate()
	{
		_isRotating = true;
	}

	void Update()
	{
		if (_isRotating)
		{
			transform.Rotate(0f, DegreesPerSecond * Time.deltaTime, 0f);
		}
	}
}
