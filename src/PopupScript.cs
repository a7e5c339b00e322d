/*
 * Shows a popup that scales open from nothing, fills in its title, body and buttons, and scales
 * shut before TTPopupBase's ClosePopup runs. Each shown button gets two UIButtonMessage
 * components: one sends the caller's callback to its target, the other sends HidePopup to this
 * popup.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// The popup with a title, a body and up to two buttons; each button runs its callback and closes
/// the popup. The close button shows when closing is allowed.
/// </summary>
public class PopupScript : TTPopupBase
{
	public UILabel TitleLabel;
	public UILabel BodyLabel;
	public GameObject ButtonOne;
	public GameObject ButtonTwo;
	public GameObject CloseButton;
	public GameObject PopupContainer;

	void Awake()
	{
		// Starts collapsed so the open tween in InitializeNewPopup grows it to full size.
		PopupContainer.transform.localScale = Vector3.zero;
	}

	public void InitializeNewPopup(LocalizedString title, LocalizedString body, bool allowClose, PopupButton button1, PopupButton button2, Action onPopupOpen)
	{
		PopupInit(allowClose);
		TitleLabel.text = title;
		BodyLabel.text = body;
		// Both buttons hide first; only those passed non-null show again.
		ButtonOne.SetActive(false);
		ButtonTwo.SetActive(false);
		if (button1 != null)
		{
			InitButton(ButtonOne, button1);
		}
		if (button2 != null)
		{
			InitButton(ButtonTwo, button2);
		}
		CloseButton.SetActive(allowClose);
		PopupContainer.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
			if (onPopupOpen != null)
			{
				onPopupOpen();
			}
		});
	}

	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		btnObj.SetActive(true);
		btnObj.transform.FindChild("Label").GetComponent<UILabel>().text = btnScript.ButtonLabel;

		UIButtonMessage btnMessage = btnObj.GetComponent<UIButtonMessage>();
		btnMessage.functionName = btnScript.ButtonCallback;
		btnMessage.target = btnScript.ButtonCallbackObject;

		// A second component, so one tap both runs the caller's callback and closes the popup.
		UIButtonMessage closeMessage = btnObj.AddComponent<UIButtonMessage>();
		closeMessage.functionName = "HidePopup";
		closeMessage.target = gameObject;
	}

	private void HidePopup()
	{
		AudioManager.instance.PlayButtonSound();
		// ClosePopup waits for the shrink to finish, so the popup stays visible while it scales to
		// zero.
		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(ClosePopup);
	}
}
