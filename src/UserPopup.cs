/*
 * Shows a player-info popup built from leaderboard user metadata. InitializeNewPopup fills in the
 * name, tier, horse icon and flag, hides both action buttons, wires up the first one if a button
 * is given, and then scales the container up from zero. The profile picture comes from a shared
 * cache keyed by URL. On a cache miss a coroutine downloads it and adds it to the cache on
 * success. A wired button also sends OnCloseClicked to this popup, which shrinks the container
 * back to zero before calling ClosePopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Collections;
using ArabicSupport;
using DG.Tweening;

public class UserPopup : TTPopupBase
{
	public UILabel 	TitleLabel; 
	public UILabel 	BodyLabel;
	public GameObject ButtonOne, ButtonTwo;
	public GameObject CloseButton;
	public GameObject Scrim;
	public GameObject PopupContainer;

	public UILabel 	PlayerName;
	public UILabel 	Tier;
	public HorseAppearanceIcon Horse;
	public UISprite FlagIcon;

	public UISprite PlayerPic;
	public UITexture PlayerRawPic;

	// Use this for initialization
	void Awake ()
	{
		PopupInit(true);
	}

	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(true);
		// Starting at zero scale means the popup stays invisible until the open tween grows it.
		PopupContainer.transform.localScale = Vector3.zero;
	}
	
	public void InitializeNewPopup(LeaderboardRow.UserMetadata userMetaData, bool allowClose, PopupButton button1, Action onPopupOpen, bool isBlocked = false)
	{
		// The scale is reset on every call so each open tween grows from nothing, even if an
		// earlier tween left the container at full size.
		PopupContainer.transform.localScale = Vector3.zero;
		if (TitleLabel)
		{
			TitleLabel.text = iLoc.T((LocalizationKey)"Player Info").ToUpper();
		}

		if (ButtonOne)
		{
			ButtonOne.SetActive(false);
		}
		
		if (ButtonTwo)
		{
			ButtonTwo.SetActive(false);
		}

		PlayerName.text = userMetaData.nickName;
		Tier.text = userMetaData.tier;
		Horse.SetHorseIconFromJockeyColorAndHorseColor(userMetaData.jockeyColor, userMetaData.horseColor, TTUtils.StringToColor(userMetaData.horseColorMod));
		// An empty sprite name hides the flag.
		if (userMetaData.countryCodeSpriteName != string.Empty)
		{
			FlagIcon.enabled = true;
			FlagIcon.spriteName = userMetaData.countryCodeSpriteName;
		}
		else
		{

			FlagIcon.enabled = false;
		}

		// A blocked user never gets a picture, so the PlayerPic placeholder stays visible.
		if (!isBlocked && !string.IsNullOrEmpty(userMetaData.profilePicUrl))
		{
			if (Helpers.instance.ProfilePictureCache.ContainsKey(userMetaData.profilePicUrl))
			{
				SetProfilePicTexture(Helpers.instance.ProfilePictureCache[userMetaData.profilePicUrl]);
			}
			else
			{
				StartCoroutine(DownloadProfilePic(userMetaData.profilePicUrl));
			}
		}

		// This only ever hides the close button; passing true leaves it in whatever state it was
		// already in.
		if (allowClose == false)
		{
			CloseButton.SetActive(false);
		}

		if (button1 != null && ButtonOne != null)
		{
			InitButton(ButtonOne, button1);
		}

		if (onPopupOpen == null)
		{
			// When a callback is given, it runs only after the 0.33 s grow tween completes, not
			// when the tween starts.
			PopupContainer.transform.DOScale(1, .33f).SetDelay(.01f).SetEase(Ease.OutBack);
		}else{
			PopupContainer.transform.DOScale(1, .33f).SetDelay(.01f).SetEase(Ease.OutBack).OnComplete(()=>{
				onPopupOpen();
			});
		}
	}

	private void SetProfilePicTexture(Texture tex)
	{
		PlayerRawPic.mainTexture = tex;
		PlayerRawPic.gameObject.SetActive(true);
		PlayerPic.gameObject.SetActive(false);
	}

	private IEnumerator DownloadProfilePic(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		// A failed download leaves the placeholder and caches nothing.
		if (!string.IsNullOrEmpty(www.error)) yield break;
		
		// The texture is shown before it is cached, so the first viewer sees it without waiting on
		// the cache.
		SetProfilePicTexture(www.texture);
		
		Helpers.instance.AddTextureToPictureCache(url, www.texture);
	}
	
	private void InitButton(GameObject btnObj, PopupButton btnScript)
	{
		btnObj.SetActive(true);
		UILabel label = btnObj.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = btnScript.ButtonLabel;
		UIButtonMessage message = btnObj.GetComponent<UIButtonMessage>();
		message.functionName = btnScript.ButtonCallback;
		message.target = btnScript.ButtonCallbackObject;

		// A second UIButtonMessage is added beside the existing one, so a single click both calls
		// the caller's function and closes this popup.
		UIButtonMessage closeMessage = btnObj.AddComponent<UIButtonMessage>();
		closeMessage.functionName = "OnCloseClicked";
		closeMessage.target = this.gameObject;
	}

	private void OnCloseClicked ()
	{
		if (AudioManager.instance != null) 
		{
			AudioManager.instance.PlayButtonSound();
		}
		PopupContainer.transform.DOScale(0, .3f).SetEase(Ease.OutExpo).OnComplete(ClosePopup);
	}

	private void OnPopupShown()
	{
		
	}

}
