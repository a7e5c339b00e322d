using UnityEngine;

/// <summary>
/// The HUD's track map: the sprint or the full-lap track, how far the user horse has come, and the
/// camera view in use.
/// </summary>
public class TrackMeter : MonoBehaviour
{
	public GameObject SprintTrack;
	public GameObject FullTrack;
	public UISprite Progress;
	public UILabel ViewLabel;

	public void SetIsLongRace(bool isLongRace)
	{
		SprintTrack.SetActive(!isLongRace);
		FullTrack.SetActive(isLongRace);
	}

	public void UpdateTrackPosition(float pct)
	{
		Progress.fillAmount = pct;
	}

	public void SetViewLabel(string text)
	{
		ViewLabel.text = text;
	}
}
