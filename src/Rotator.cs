using UnityEngine;

/// <summary>
/// Turns its object by eulersPerSecond.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 eulersPerSecond;

	void Update()
	{
		transform.Rotate(eulersPerSecond * Time.deltaTime);
	}
}
