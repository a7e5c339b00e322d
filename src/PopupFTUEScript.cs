/*
 * Shows a titled first-time popup that scales in from zero and offers either a Facebook connect
 * button or one configurable action button, plus an optional close button. Awake sets the
 * container to scale zero so that the tween in InitializeNewPopup grows it into view. The action
 * button gets two message components: one sends the caller's callback, and the other sends
 * OnCloseClicked to this popup. OnCloseClicked shrinks the container and then calls ClosePopup.
 */
using UnityEngine;
using DG.Tweening;

public class PopupFTUEScript : TTPopupBase
{
	public UILabel TitleLabel;
	public UILabel BodyLabel;
	public GameObject ButtonOne;
	public GameObject Scrim;
	public GameObject PopupContainer;
	public GameObject CloseButton;

	public GameObject FbButton;

	#region Unity Functions
	void Awake()
	{
		PopupInit();
		
		gameObject.SetActive(true);
		PopupContainer.transform.localScale = Vector3.zero;
	}
	#endregion
	
	#region Public Functions
	public void InitializeNewPopup(LocalizedString title, LocalizedString body, PopupButton button1, bool allowClose = false, bool showFbConnectButton = false)
	{
		TitleLabel.text = title;
		BodyLabel.text = body;
		ButtonOne.SetActive(false);

		FbButton.SetActive(false);
		
		AllowClosing = allowClose;
		
		// The connect button takes precedence, so when it is shown, button1 is ignored and
		// ButtonOne stays hidden.
		if(showFbConnectButton)
		{
			FacebookButton fbButton = FbButton.GetComponent<FacebookButton>();
			fbButton.supressConfirmation = true;
			FbButton.SetActive(true);
		}
		else if(button1 != null)
		{
			InitButton(ButtonOne, button1);
		}


		CloseButton.SetActive(allowClose);

		PopupContainer.transform.DOScale(1f, 0.3f).SetDelay(0.01f).SetEase(Ease.OutBack);
	}
	#endregion

	#region Private Functions
	//helper function to init our buttons
	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		//Init the button object
		btnObj.SetActive(true);
		UILabel theLabel = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
		theLabel.text = btnScript.ButtonLabel;
		
		UIButtonMessage btnMessage = btnObj.GetComponent<UIButtonMessage>();
		btnMessage.functionName = btnScript.ButtonCallback;
		btnMessage.target = btnScript.ButtonCallbackObject;
		
		// A second message component is added rather than reused, so one press both fires the
		// caller's callback and closes this popup.
		UIButtonMessage closeMessage = btnObj.AddComponent<UIButtonMessage>();
		closeMessage.functionName = "OnCloseClicked";
		closeMessage.target = gameObject;
	}

	private void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}

		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(ClosePopup);
	}

	public void HidePopup()
	{
		transform.DOLocalMoveY(-700f, 0.5f).SetEase(Ease.OutExpo);
	}
	#endregion
}
