using UnityEngine;

/// <summary>
/// Connects to Facebook when tapped, asking first unless supressConfirmation is set.
/// </summary>
public class FacebookButton : MonoBehaviour
{
	public bool supressConfirmation;

	void OnClick()
	{
		AudioManager.instance.PlayButtonSound();
		if (supressConfirmation)
		{
			FacebookConnector.ConnectWithoutConfirmation(null);
		}
		else
		{
			FacebookConnector.ConnectWithConfirmation(null);
		}
	}
}
