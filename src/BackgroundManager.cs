using UnityEngine;

/// <summary>
/// Shows one of the UI backgrounds behind the screens, or none.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
	public enum Backgrounds
	{
		NORMAL,
		WINNERS_CIRCLE
	}

	public GameObject NormalBackground;
	public GameObject WinnersCircleBackground;

	public void SetBackgroundVisibility(bool visible, Backgrounds bg)
	{
		NormalBackground.SetActive(visible && bg == Backgrounds.NORMAL);
		WinnersCircleBackground.SetActive(visible && bg == Backgrounds.WINNERS_CIRCLE);
	}
}
