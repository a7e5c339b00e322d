using UnityEngine;

/// <summary>
/// The sparkle effect on a button: Reset shows it again, StopAnimating hides it.
/// </summary>
public class Sparkles : MonoBehaviour
{
	public void Reset()
	{
		gameObject.SetActive(true);
	}

	public void StopAnimating()
	{
		gameObject.SetActive(false);
	}
}
