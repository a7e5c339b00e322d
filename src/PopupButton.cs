/*
 * Carries a popup button's label, translated once at construction, its color and an optional
 * target object and method name for the click.
 */
using UnityEngine;
using System;

public class PopupButton
{
	
	//uses the key to acquire the string in loaded language
	public PopupButton(LocalizationKey label, GameObject callbackObject = null, string callbackFunction = null, Color color = default(Color))
	{
		ButtonLabel = iLoc.T(label);
		
		// Without a target object, the method name is dropped as well.
		if (callbackObject != null) {
			this.ButtonCallbackObject = callbackObject;
			this.ButtonCallback = callbackFunction;
		}
		
		ButtonColor = color;
	}
	
	public string ButtonLabel
	{
		get;
		set;
	}

	public Color ButtonColor
	{
		get;
		set;
	}

	public GameObject ButtonCallbackObject;
	public string ButtonCallback;
	private Action ButtonAction;
}
