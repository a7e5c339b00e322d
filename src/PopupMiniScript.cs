/*
 * Shows a small popup with body text and one optional action button, scaling in from zero.
 * Pressing the action button runs the caller's callback and HidePopup, which shrinks the container
 * and then calls ClosePopup. OnCloseClicked first runs the optional decline action and then hides
 * the popup in the same way.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class PopupMiniScript : TTPopupBase 
{
	public UILabel BodyLabel;
	public GameObject ButtonOne;
	public GameObject Scrim;
	public GameObject PopupContainer;

	private Action _onDecline;

	#region Unity Functions
	void Awake()
	{
		PopupInit();

		gameObject.SetActive(true);
		PopupContainer.transform.localScale = Vector3.zero;
	}
	#endregion
	
	#region Public functions
	public void InitializeNewPopup(LocalizedString body, PopupButton button1, Action onDecline = null)
	{
		BodyLabel.text = body;
		ButtonOne.SetActive(false);
		if(button1 != null)
		{
			InitButton(ButtonOne, button1);
		}
		// Stored even when null; OnCloseClicked checks it before calling.
		_onDecline = onDecline;
		PopupContainer.transform.DOScale(1f, 0.3f).SetDelay(.01f).SetEase(Ease.OutBack).OnComplete(OnPopupShown);
	}
	#endregion

	#region Private functions
	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		//Init the button object
		btnObj.SetActive(true);
		UILabel theLabel = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
		theLabel.text = btnScript.ButtonLabel;
		
		UIButtonMessage btnMessage = btnObj.GetComponent<UIButtonMessage>();
		btnMessage.functionName = btnScript.ButtonCallback;
		btnMessage.target = btnScript.ButtonCallbackObject;
		
		UIButtonMessage closeMessage = btnObj.AddComponent<UIButtonMessage>();
		// Routed to HidePopup rather than OnCloseClicked, so accepting through the action button
		// never triggers the decline action.
		closeMessage.functionName = "HidePopup";
		closeMessage.target = gameObject;
	}
	
	private void HidePopup()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}

		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(ClosePopup);
	}

	private void OnCloseClicked()
	{
		if(_onDecline != null)
		{
			_onDecline();
		}

		HidePopup();
	}
	
	void OnPopupShown()
	{
		
	}
	#endregion


}
