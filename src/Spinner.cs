using UnityEngine;

/// <summary>
/// Turns its object round the screen axis while it is shown.
/// </summary>
public class Spinner : MonoBehaviour
{
	public float degreesPerSecond = -360f;

	void Update()
	{
		transform.Rotate(0f, 0f, degreesPerSecond * Time.deltaTime);
	}
}
