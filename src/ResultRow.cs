using UnityEngine;
using DG.Tweening;

/// <summary>
/// One line of the race results: place, horse and time; the user's line is marked.
/// </summary>
public class ResultRow : MonoBehaviour
{
	public UILabel PlaceLabel;
	public UILabel HorseNameLabel;
	public UILabel TimeLabel;
	public UILabel InfoLabel;
	public HorseAppearanceIcon HorseIcon;
	public GameObject UserMarker;

	public void SetData(Horse horse, int place, string time, string info, bool isAnimated, float delay)
	{
		PlaceLabel.text = place.ToString();
		HorseNameLabel.text = horse.name;
		TimeLabel.text = time;
		InfoLabel.text = info;
		HorseIcon.SetHorseIcon(horse);
		gameObject.SetActive(true);

		if (isAnimated)
		{
			// Slides in from the right after the delay, like the rest of the results panel.
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(pos.x + 1136f, pos.y, pos.z);
			transform.DOLocalMoveX(pos.x, 0.33f).SetDelay(delay);
		}
	}

	public void SetIsUserRow()
	{
		UserMarker.SetActive(true);
	}
}
