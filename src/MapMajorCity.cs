/*
 * Sets a map city's icon sprite for its locked, current or complete state and resizes the icon to
 * fit the sprite.
 */
using UnityEngine;

public class MapMajorCity : MonoBehaviour 
{
	public UISprite icon;
	public enum CityIconTypes 
	{
		LOCKED,
		CURRENT,
		COMPLETE
	}
	private string _circle;
	private string _trophy;
	private string _lock;
	// Use this for initialization
	void Start () 
	{
	}

	public void SetIcon(CityIconTypes iconType)
	{
		string newSprite = string.Empty;

		switch (iconType)
		{
		case CityIconTypes.LOCKED:
			newSprite = "lockSmall";
			break;
		case CityIconTypes.CURRENT:
			newSprite = "MapCityTrophy";
			break;
		case CityIconTypes.COMPLETE:
			newSprite = "CheckSmall";
			break;
		}
		// With no icon assigned the call does nothing.
		if (icon != null)
		{
			icon.spriteName = newSprite;
			icon.MakePixelPerfect();
		}
	}

	void Update () 
	{
	}
}
