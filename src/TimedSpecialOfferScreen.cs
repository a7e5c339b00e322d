/*
 * Special race-offer popup. It updates each event graphic with the featured race id and shows a
 * sale countdown refreshed once per second from the user's remaining-offer seconds. Exiting
 * refreshes the HUD and slides the popup down before closing it.
 */
using System.Collections;
using UnityEngine;

public class TimedSpecialOfferScreen : TTPopupBase
{
    public UILabel CountdownLabel;
    private TTStoreItem _itemToPurchase;
    public SpecialEventGraphic[] EventGraphics;

    private void Awake()
    {
        PopupInit();
    }

    private void Start()
    {
        string featuredId = TTRuntime.Instance.Variables.raceDealRaceId;
        foreach (var graphic in EventGraphics)
        {
            graphic.UpdateGraphic(featuredId);
        }

        // With no seconds left at start, the coroutine is skipped and the ending text shows
        // straight away.
        if (UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining > 0)
        {
            StartCoroutine(DoCountdown());
        }
        else
        {
            CountdownLabel.text = iLoc.T("lblSaleEnding");
        }
    }

    /// <summary>
    /// Rereads the remaining seconds from user data on each pass, once a second. It stops after
    /// showing the ending text once the value is zero or less, and also stops once the object is
    /// destroyed.
    /// </summary>
    private IEnumerator DoCountdown()
    {
        while(gameObject != null && this != null)
        {
            int secs = UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining;
            if (secs > 0)
            {
                CountdownLabel.text = iLoc.T("lblSaleEnds", new iLocHash("time", UIUtils.GetTimeStringFromSecs(secs)));
            }
            else
            {
                CountdownLabel.text = iLoc.T("lblSaleEnding");
                break;
            }
            yield return new WaitForSeconds(1f);

            secs = UserDataManager.Instance.userData.specialRaceOfferSecondsRemaining;
        }
    }

    public void OnOfferOneSelected()
    {
        Logger.Error("Not ready yet");
    }

    public void OnOfferTwoSelected()
    {
        Logger.Error("Not ready yet");
    }

    public void OnOfferThreeSelected()
    {
        Logger.Error("Not ready yet");
    }

    public void OnExitScreen()
    {
        HUDScript.Instance.DoHUDUpdate();
        AudioManager.instance.PlayButtonSound();
        // ClosePopup runs as the callback once the 0.25 s slide finishes.
        UIUtils.SlideDown(gameObject, .25f, ClosePopup);
    }
}
