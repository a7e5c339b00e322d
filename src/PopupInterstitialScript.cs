/*
 * Presents the player's active store bundles as a paged popup with one bundle per page, page dots,
 * arrows, a buy button or outbound link and a live countdown to expiry. InitializeNewPopup loads
 * the bundle list, makes one dot per bundle and shows page zero, and the arrow handlers move
 * _pageIdx and redraw. Update keeps the texture in step with the current bundle and refreshes the
 * countdown about once a second. The popup closes when the bundle expires or when ResourceManager
 * reports a successful purchase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PopupInterstitialScript : TTPopupBase
{
	[Header("Loading")]
	public Spinner TheSpinner;
	public UILabel StatusLabel;

	[Header("Bundle Details")]
	public UILabel TimeRemainingLabel;
	public GameObject BuyButton;
	public LocalizedPriceLabel BuyButtonLabel;
	public UITexture WWWTexture;

	[Header("Popup Parts")]
	public GameObject Scrim;
	public GameObject PopupContainer;
	public GameObject BackingContainer;
	public UISprite PageDotOne;
	public GameObject LeftArrow;
	public GameObject RightArrow;

	private float _elapsed;
	private bool _isCounting;
	private List<TTStoreItem> _myBundles;
	private int _pageIdx;
	private TTStoreItem _curBundle;

	#region Unity Functions
	void Awake()
	{
		PopupInit();
		
		gameObject.SetActive(true);
		LeftArrow.SetActive(false);
		RightArrow.SetActive(false);
		PopupContainer.transform.localScale = Vector3.zero;

		// Paired with the unsubscribe in OnDestroy, so later purchase events do not reach a
		// destroyed popup.
		ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
	}

	void OnDestroy()
	{
		ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;
	}

	private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
	{
		if (wasSuccess)
		{
			OnCloseClicked();
		}
	}

	private void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}

		PopupContainer.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(this.ClosePopup);
	}

	#endregion

	#region Public Functions
	public void InitializeNewPopup()
	{
		_myBundles = TTBundleManager.Instance.GetMyActiveBundles();
		_pageIdx = 0;
		// Page zero reuses PageDotOne, and each further bundle gets a clone under the same parent;
		// with three bundles the parent holds the original, Dot2 and Dot3.
		for (int i = 0; i < _myBundles.Count; i++)
		{
			GameObject dot = PageDotOne.gameObject;
			if (i > 0)
			{
				dot = GameObject.Instantiate(PageDotOne.gameObject) as GameObject;
				dot.name = "Dot" + (i + 1);
				dot.transform.SetParent(PageDotOne.transform.parent);
				dot.transform.ResetToZero();
			}
		}

		// hacked to make NGUI properly position the dots
		StartCoroutine(HackRefreshGrid());

		UpdateFromPageIndex();

		PopupContainer.transform.DOScale(1f, 0.3f).SetDelay(.01f).SetEase(Ease.OutBack).OnComplete(OnPopupShown);
	}

	void UpdateFromPageIndex()
	{
		_isCounting = true;
		// Starting at 1 lets the next Update pass the one-second threshold, so the new page's
		// countdown appears on the first frame instead of a second later.
		_elapsed = 1;

		// When no bundle exists at this index, _curBundle keeps its previous value and the UI is
		// left unchanged.
		if (_myBundles != null && _myBundles.Count > _pageIdx)
		{
			_curBundle = _myBundles[_pageIdx];
			UpdateUIFromItem(_curBundle);
		}
	}

	void UpdateUIFromItem(TTStoreItem item)
	{
		if (item != null)
		{
			// A bundle with an external URL is sold through a link instead, so the in-app buy
			// button is hidden.
			if(!string.IsNullOrEmpty(item.externalUrl))
			{
				BuyButton.SetActive(false);
			}
			else
			{
				BuyButton.SetActive(true);
				BuyButtonLabel.productId = item.productId;
				BuyButtonLabel.UpdateLabel();
			}

			if(item.InterstitialTexture != null)
			{
				WWWTexture.mainTexture = item.InterstitialTexture;
				BackingContainer.SetActive(false);
			}
			else
			{
				// Until the texture arrives, only the loading status is shown; Update assigns the
				// texture once it differs from the one displayed.
				StatusLabel.text = iLoc.T("LOADING");
			}
			
			LeftArrow.SetActive(false);
			RightArrow.SetActive(false);
			// The right arrow shows only when a later page exists, and the left only when an
			// earlier one does; with three bundles, page 0 shows right only and page 2 shows left
			// only.
			if (_pageIdx < _myBundles.Count - 1)
			{
				RightArrow.SetActive(true);
			}

			if (_pageIdx > 0)
			{
				LeftArrow.SetActive(true);
			}

			for (int i = 0; i < PageDotOne.transform.parent.childCount; i++)
			{
				UISprite dotSprite = PageDotOne.transform.parent.GetChild(i).GetComponent<UISprite>();
				// A lone dot is hidden; otherwise the dot whose child index matches the page is
				// opaque and the others are at 0.2 alpha.
				if (PageDotOne.transform.parent.childCount <= 1)
				{
					dotSprite.alpha = 0;
				}
				else if (_pageIdx == i)
				{
					dotSprite.alpha = 1;
				}
				else
				{
					dotSprite.alpha = 0.2f;
				}
			}
		}
	}
	
	IEnumerator HackRefreshGrid()
	{
		// Waits until the end of the frame, after the cloned dots are parented, before asking the
		// grid to lay them out again.
		UIGrid grid = PageDotOne.transform.parent.GetComponent<UIGrid>();
		yield return new WaitForEndOfFrame();
		grid.repositionNow = true;
	}

	void OnPopupShown()
	{
		_isCounting = true;
	}

	public override void Update()
	{
		if (WWWTexture.mainTexture != _curBundle.InterstitialTexture)
			WWWTexture.mainTexture = _curBundle.InterstitialTexture;

		if (_isCounting == true)
		{
			_elapsed += Time.deltaTime;
			if (_elapsed > 1)
			{
				_elapsed = 0;
				DoTimeRemainingLabelUpdate();
			}
		}

		base.Update();
	}

	public void OnRightArrowClicked()
	{
		_pageIdx++;
		UpdateFromPageIndex();
		AudioManager.instance.PlayButtonSound();
	}

	public void OnLeftArrowClicked()
	{
		_pageIdx--;
		UpdateFromPageIndex();
		AudioManager.instance.PlayButtonSound();
	}

	private void DoTimeRemainingLabelUpdate()
	{
		if (_curBundle.actualExpirationDate != null)
		{
			// Remaining time is expiry minus now; under an hour a tick plays on each refresh, and
			// at zero or below the countdown stops and the popup closes.
			TimeSpan expiration = _curBundle.actualExpirationDate - TTDateTime.Now;
			TimeRemainingLabel.text = iLoc.T("expiresInTime", new iLocHash("time", UIUtils.GetLongerTimeStringFromSecs(expiration.TotalSeconds)));
			if(expiration.TotalMinutes < 60)
			{
				AudioManager.instance.PlayTickSound();
			}

			if(expiration.TotalSeconds <= 0)
			{
				AudioManager.instance.PlayButtonSound();
				_isCounting = false;
				OnCloseClicked();
			}
		}
		else
		{
			TimeRemainingLabel.text = string.Empty;
			_isCounting = false;
		}
	}

	public void OnBuyButtonPressed()
	{
		UIUtils.PunchScale(BuyButton);
		AudioManager.instance.PlayButtonSound();

		if(_curBundle != null)
		{
			if(!string.IsNullOrEmpty(_curBundle.externalUrl))
			{
				// The YES button sends PromptToExit to this object by name, so renaming that
				// method breaks the confirmation.
				PopupButton okBtn = new PopupButton("YES", this.gameObject, "PromptToExit");
				ScreenManager.Instance.CreateMiniPopup(iLoc.T("exitToTwinSpires"), okBtn, null);
			}
			else
			{
				ResourceManager.Instance.ConfirmPurchase(_curBundle);
			}
		}
		else
		{
			Logger.Error("No store item found");
		}
	}

	public void PromptToExit()
	{
		// The referral is recorded before the app hands the bundle's URL to the system.
		TTAnalyticsManager.Instance.TrackExternalReferral(_curBundle.externalUrl, _curBundle.category);
		Application.OpenURL(_curBundle.externalUrl);
	}

	#endregion
}
