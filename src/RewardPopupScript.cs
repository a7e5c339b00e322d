/*
 * Reward popup that shows a localized message for added cash, premium currency or both, then fills
 * the reward icon and a batch of doober objects sized to the amount. Awake registers the popup and
 * shrinks its container to zero, and InitializeNewPopup scales it back in. On close, every doober
 * animates, the container shrinks after a delay, the doobers are moved out of the popup, the
 * optional callback runs and the popup is destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RewardPopupScript : TTPopupBase
{
    public UILabel BodyLabel = null;
    public GameObject ButtonOne;
    public GameObject Scrim;
    public GameObject PopupContainer;
    public CurrencyRewardIcon RewardIcon;
    public GameObject Doober; //prefab

    /// <summary>
    /// Doobers created for this popup; rebuilt on each InitializeNewPopup.
    /// </summary>
    private List<DooberLarge> _dooberList;
    private CurrencyRewardIcon.RewardType _rewardType;
    private bool _closeClicked;
    private System.Action _onCloseCallback;
    private int _dooberCount = 1;

    private void Awake()
    {
        PopupInit(true);
        gameObject.SetActive(true);
        PopupContainer.transform.localScale = Vector3.zero;
    }

    public void InitializeNewPopup(int cashAmount, int premiumAmount, LocalizationKey reason, System.Action onCloseCallback = null)
    {
        // A null callback keeps any callback stored by an earlier call instead of clearing it.
        if(onCloseCallback != null)
        {
            _onCloseCallback = onCloseCallback;
        }

        _closeClicked = false;
        _dooberList = new List<DooberLarge>();

        _rewardType = CurrencyRewardIcon.RewardType.HORSEBUCKS;
        // If both amounts are zero, none of the branches below run: the body shows only the
        // reason, the type stays HORSEBUCKS with amount 1, and CreateDoobers makes 4.
        int amountToSet = 1;
        LocalizedString formattedString = new LocalizedString(string.Empty);

        AudioManager.instance.PlayDingNeigh();
        if ((string)reason != string.Empty)
        {
            formattedString = iLoc.T(reason) + " "; 
        }

        if (cashAmount > 0 && premiumAmount > 0)
        {
            formattedString += iLoc.T("popupCashShoesAdded", new iLocHash("amountcash",cashAmount.ToString("#,##0"), "amountpremium", premiumAmount.ToString("#,##0")));
            _rewardType = CurrencyRewardIcon.RewardType.BUNDLE;
            // -1 marks a bundle; RewardIcon and CreateDoobers receive it instead of either amount.
            amountToSet = -1;
        }
        else if (premiumAmount > 0)
        {
            formattedString += iLoc.T("popupShoesAdded", new iLocHash("amount", premiumAmount.ToString("#,##0")));
            _rewardType = CurrencyRewardIcon.RewardType.HORSESHOES;
            amountToSet = premiumAmount;
        }
        else if (cashAmount > 0)
        {
            formattedString += iLoc.T("popupCashAdded", new iLocHash("amount", cashAmount.ToString("#,##0")));
            _rewardType = CurrencyRewardIcon.RewardType.HORSEBUCKS;
            amountToSet = cashAmount;
        }
        
        BodyLabel.text = formattedString.ToString();
        RewardIcon.SetRewardIcon(_rewardType, amountToSet);
        CreateDoobers(_rewardType, amountToSet);

        PopupContainer.transform.DOScale(1, .3f).SetDelay(.01f).SetEase(Ease.OutBack).OnComplete(OnPopupShown);
    }

    /// <summary>
    /// Picks the doober count from type and amount. Horsebucks: over 500,000 gives 16, over 100,000
    /// gives 8, otherwise 4, so 250,000 gives 8. Horseshoes: over 10 gives 16, over 5 gives 8,
    /// otherwise 4, so 7 gives 8. Bundles always get 10, and any other type gets 1.
    /// </summary>
    private void CreateDoobers(CurrencyRewardIcon.RewardType type, int amount)
    {
        _dooberCount = 1;
        if (type == CurrencyRewardIcon.RewardType.HORSEBUCKS)
        {
            if (amount > 500000)
            {
                _dooberCount = 16;
            }
            else if (amount > 100000)
            {
                _dooberCount = 8;
            }
            else
            {
                _dooberCount = 4;
            }
        }
        else if (type == CurrencyRewardIcon.RewardType.HORSESHOES)
        {
            if (amount > 10)
            {
                _dooberCount = 16;
            }
            else if (amount > 5)
            {
                _dooberCount = 8;
            }
            else
            {
                _dooberCount = 4;
            }
        }
        else if (type == CurrencyRewardIcon.RewardType.BUNDLE)
        {
            _dooberCount = 10;
        }

        for (int i = 0; i < _dooberCount; i++)
        {
            GameObject newDooberGo = (GameObject)Instantiate(Doober, Doober.transform.position, Quaternion.identity);
            if (transform != null)
            {
                // Parenting under the popup makes the doobers share its transform until
                // PrepareToClosePopup moves them out.
                newDooberGo.transform.parent = transform;
            }
            newDooberGo.transform.localScale = Vector3.one;
            _dooberList.Add(newDooberGo.GetComponent<DooberLarge>());
        }
    }

    private void OnCloseClicked()
    {
        //Prevent double clicks.
        if (_closeClicked)
        {
            return;
        }
        _closeClicked = true;

        foreach (var dooberItem in _dooberList)
        {
            dooberItem.Animate(_rewardType);
        }

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
            AudioManager.instance.PlayCountupSound();
        }

        // The shrink starts 0.7 s after the click and lasts 0.3 s, so the popup stays visible
        // while the doobers begin animating.
        PopupContainer.transform.DOScale(0, .3f).SetEase(Ease.OutExpo).OnComplete(PrepareToClosePopup).SetDelay(.7f);
    }

    private void PrepareToClosePopup()
    {
        //Detach doobers from the popup so they don't get destroyed;
        foreach (var dooberItem in _dooberList)
        {
            // Destroying the popup destroys its children, so the doobers are moved to the popup's
            // parent first.
            dooberItem.transform.parent = transform.parent;
        }
        if(_onCloseCallback != null)
        {
            // Runs before ClosePopup, while the popup object still exists.
            _onCloseCallback();
        }
        ClosePopup();
    }

    private void OnPopupShown()
    {

    }
}
