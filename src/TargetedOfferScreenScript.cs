/*
 * Timed targeted-offer popup for one store item. A 60-second bar and label count down. When the
 * time runs out, the exit confirmation opens and the countdown restarts from zero. SetStoreItem
 * fills the labels and shows a pulsing purchase button. A purchase stops the countdown, and a
 * successful one slides the popup away. The class subscribes to ResourceManager.OnPurchaseFinished
 * in Awake and unsubscribes when the slide-out finishes, just before ClosePopup.
 */
using DG.Tweening;
using UnityEngine;

public class TargetedOfferScreenScript : TTPopupBase
{
    /// <summary>
    /// Length of one countdown, in seconds.
    /// </summary>
    private float TIMER_MAX = 60f;
    [Header("Screen Components")]
    public UITexture KeyArtTexture;
    public UISprite CountdownBarSprite;
    public UILabel CountdownLabel;
    public GameObject CloseButton;
    /// <summary>
    /// Replaced in Awake by the sprite's actual width; the bar scales from this width down to zero.
    /// </summary>
    private float _origCountdownBarWidth = 948;
    private float _elapsed;
    private bool _isCountingDown = true;

    [Header("Button Components")]
    public GameObject PurchaseButton;
    public UISprite HorseshoesSprite;
    public UISprite CashSprite;
    public UILabel ItemTitleLabel;
    public UILabel ItemSubtitleLabel;
    public UILabel RewardHorseshoesLabel;
    public UILabel RewardCashLabel;
    public UILabel PriceLabel;
    public LocalizedPriceLabel LocPriceLabel;
    public GameObject EnergyContainer;

    [Header("Confirmation Popup")]
    public GameObject ConfirmExitPopup;
    public Transform ConfirmContainer;

    private TTStoreItem _storeItem;
    private void Awake()
    {
        PopupInit();
        PurchaseButton.SetActive(false);
        // Captured before any Update narrows the sprite.
        _origCountdownBarWidth = CountdownBarSprite.width;
        ConfirmContainer.localScale = Vector3.zero;
        ConfirmExitPopup.SetActive(false);
        EnergyContainer.SetActive(false);
        CloseButton.SetActive(false);
        ResourceManager.OnPurchaseFinished += OnPurchaseFinished;
        // The close button appears only after one second.
        Invoke("ShowCloseButton", 1);
    }

    private void ShowCloseButton()
    {
        CloseButton.SetActive(true);
    }

    public override void Update()
    {
        if (_isCountingDown)
        {
            _elapsed += Time.deltaTime;
            // Resetting _elapsed means the countdown runs again while the confirmation is open.
            if (_elapsed > TIMER_MAX)
            {
                _elapsed = 0;
                OnCloseClicked();
            }
            else
            {
                CountdownLabel.text = iLoc.T("expiresInTime", new iLocHash("time", Mathf.FloorToInt(TIMER_MAX - _elapsed) + " " + iLoc.T("lblSeconds")));
                // The bar tracks the remaining fraction. With a width of 948 and 15 s elapsed, 45
                // s remain and the width is 45/60 × 948 = 711. The label floors the same
                // remainder, so 44.7 s shows as 44.
                CountdownBarSprite.width = Mathf.FloorToInt(TTUtils.MapRange((TIMER_MAX - _elapsed), 0, TIMER_MAX, 0, _origCountdownBarWidth));
            }
        }

        base.Update();
    }

    private void Initialize()
    {
        if (_storeItem != null)
        {
            ItemTitleLabel.text = iLoc.T(_storeItem.title);
            ItemSubtitleLabel.text = iLoc.T(_storeItem.description);
            RewardHorseshoesLabel.text = _storeItem.premium.ToString("#,0");
            RewardCashLabel.text = _storeItem.cash.ToString("#,0");
            // Energy-only offers with no cash hide the cash label and show the energy container
            // instead.
            if (_storeItem.cash == 0 && _storeItem.energy > 0)
            {
                RewardCashLabel.gameObject.SetActive(false);
                EnergyContainer.SetActive(true);
            }
            // costUsd is in cents: 499 becomes "4.99". LocPriceLabel then updates from the product
            // id.
            PriceLabel.text = (_storeItem.costUsd/100.0).ToString("N2");
            LocPriceLabel.productId = _storeItem.productId;
            LocPriceLabel.UpdateLabel();
            PurchaseButton.SetActive(true);
            // Pulses between the current scale and 0.76 forever until OnPurchaseClicked kills the
            // tween.
            PurchaseButton.transform.DOScale(.76f, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            Logger.Error("Null store item for targeted offer screen!");
        }
    }

    public void OnPurchaseClicked()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        // The countdown stays stopped even if the purchase fails, since only success hides the
        // popup.
        _isCountingDown = false;
        PurchaseButton.transform.DOKill();
        PurchaseButton.transform.localScale = new Vector3(.8f, .8f, .8f);
        UIUtils.PunchScale(PurchaseButton);
        ResourceManager.Instance.ConfirmPurchase(_storeItem);
    }

    private void OnPurchaseFinished(TTStoreItem item, bool wasSuccess)
    {
        if (wasSuccess)
        {
            HidePopup();
        }
    }

    public void SetStoreItem(TTStoreItem item)
    {
        _storeItem = item;
        Initialize();
    }

    private void OnCloseClicked()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        ConfirmExitPopup.SetActive(true);
        ConfirmContainer.DOScale(Vector3.one, .3f);
    }

    private void OnPopupHidden()
    {
        ResourceManager.OnPurchaseFinished -= OnPurchaseFinished;
        ClosePopup();
    }

    private void HidePopup()
    {
        transform.DOLocalMoveY(-700, .5f).SetEase(Ease.OutExpo).OnComplete(OnPopupHidden);
    }

    /// <summary>
    /// Slides the whole offer away and closes it.
    /// </summary>
    public void OnConfirmNo()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        HidePopup();
    }

    /// <summary>
    /// Only dismisses the confirmation; the offer stays on screen.
    /// </summary>
    public void OnConfirmYes()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }

        //Close the confirm popup
        ConfirmContainer.DOScale(Vector3.zero, .2f).OnComplete(() =>
            {
                ConfirmExitPopup.SetActive(false);
            });
    }
}
