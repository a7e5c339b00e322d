using UnityEngine;

/// <summary>
/// The flower art of a special race event, drawn on this object's sprite; none draws nothing.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class SpecialEventGraphic : MonoBehaviour
{
	public enum EVENT_GRAPHIC
	{
		NONE,
		ROSES,
		CARNATIONS,
		BLACK_EYED_SUSANS
	}

	/// <summary>
	/// The race deal's race id: the derby has roses, the preakness black-eyed susans, the belmont
	/// carnations; any other id has no graphic.
	/// </summary>
	public void UpdateGraphic(string raceId)
	{
		switch (raceId)
		{
		case "derby": UpdateGraphic(EVENT_GRAPHIC.ROSES); break;
		case "preakness": UpdateGraphic(EVENT_GRAPHIC.BLACK_EYED_SUSANS); break;
		case "belmont": UpdateGraphic(EVENT_GRAPHIC.CARNATIONS); break;
		default: UpdateGraphic(EVENT_GRAPHIC.NONE); break;
		}
	}

	public void UpdateGraphic(EVENT_GRAPHIC graphic)
	{
		string spriteName = string.Empty;
		switch (graphic)
		{
		case EVENT_GRAPHIC.ROSES: spriteName = "rosebacking"; break;
		case EVENT_GRAPHIC.BLACK_EYED_SUSANS: spriteName = "BlackeyedSusanBacking"; break;
		case EVENT_GRAPHIC.CARNATIONS: spriteName = "Carnationbacking"; break;
		}

		GetComponent<UISprite>().spriteName = spriteName;
	}
}
