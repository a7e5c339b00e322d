/*
 * Shows a message popup with a translated title and body and one optional button, scaling in from
 * zero. It derives directly from MonoBehaviour, so it destroys its own GameObject once the close
 * tween ends. Its 3D object stays hidden until the open tween completes.
 */
using UnityEngine;
using DG.Tweening;
using RenmeTec;

public class PopupMOTDScript : MonoBehaviour
{
	public UILabel BodyLabel;
	public UILabel TitleLabel;
	public GameObject ButtonOne;
	public GameObject Scrim;
	public GameObject PopupContainer;
	public GameObject Object3D;

	#region Unity Functions
	void Awake()
	{
		gameObject.SetActive(true);
		PopupContainer.transform.localScale = Vector3.zero;

		Object3D.SetActive(false);
	}
	#endregion
	
	#region Public functions
	public void InitializeNewPopup(LocalizationKey title, LocalizationKey body, PopupButton button1)
	{
		// Keys are translated here, whereas the other popups receive text that is already
		// localized.
		TitleLabel.text = iLoc.T(title);
		BodyLabel.text = iLoc.T(body);
		ButtonOne.SetActive(false);
		if(button1 != null)
		{
			InitButton(ButtonOne, button1);
		}
		
		PopupContainer.transform.DOScale(1f, 0.3f).SetDelay(.01f).SetEase(Ease.OutBack).OnComplete(OnPopupShown);
	}
	#endregion

	#region Private functions
	//helper function to init our buttons
	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		//Init the button object
		btnObj.SetActive(true);
		UILabel theLabel = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
		// PopupButton already stores the translated text.
		theLabel.text = btnScript.ButtonLabel;
		
		UIButtonMessage btnMessage = btnObj.GetComponent<UIButtonMessage>();
		btnMessage.functionName = btnScript.ButtonCallback;
		btnMessage.target = btnScript.ButtonCallbackObject;
		
		// Added rather than reused, so one press both runs the caller's callback and closes this
		// popup.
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
		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(OnPopupHidden);
	}
	
	void OnPopupShown()
	{
		Object3D.SetActive(true);
	}
	
	void OnPopupHidden()
	{
		Destroy(this.gameObject);
	}
	#endregion
}
