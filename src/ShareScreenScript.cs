/*
 * Share screen shown with the active horse and jockey names, and either the trophy presentation
 * for a queued cup win or the cinematic barn camera. The HUD and back button are hidden on entry
 * and restored on exit. Sharing hides both buttons, requests a screenshot and shares it with a
 * localized message. Exiting clears the cup-win flag and goes to the map after a cup win,
 * otherwise to the main menu.
 */
using UnityEngine;

public class ShareScreenScript : MonoBehaviour
{
    public GameObject ShareButton;
    public GameObject ExitButton;
    public UILabel HorseLabel;
    public UILabel JockeyLabel;

    private void Start()
    {
        HUDScript.Instance.DisableBackButton();
        HorseLabel.text = UserHorseManager.GetActiveHorse().name;
        JockeyLabel.text = UserHorseManager.GetActiveHorse().jockeyname;

        if (Helpers.instance.QUEUE_CUP_WIN)
        {
            //Trophy.
            BarnHelpers.Instance.ShowTrophyPresentation();
        }
        else
        {
            //Horse
            BarnHelpers.Instance.EnableActiveCinematicCamera();
        }

        HUDScript.Instance.HideHUD();
    }

    private void Update()
    {

    }

    public void OnShareButtonPressed()
    {
        // The buttons stay hidden until OnShareReady runs, which turns them back on after sharing.
        ShareButton.SetActive(false);
        ExitButton.SetActive(false);
        TTScreenshotMaker.Instance.GetScreenshot(OnShareReady);
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
    }

    private void OnShareReady(Texture2D screenGrab)
    {
        TTNativeUtils.Instance.ShareMedia(iLoc.T((LocalizationKey)"tweetContender"), screenGrab);
        // The texture is destroyed right after ShareMedia returns.
        Destroy(screenGrab);
        ShareButton.SetActive(true);
        ExitButton.SetActive(true);
    }

    public void OnExitScreen()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonSound();
        }
        BarnHelpers.Instance.HideTrophyPresentation();
        if (Helpers.instance.QUEUE_CUP_WIN)
        {
            // The flag is cleared here so the next visit to this screen does not show the trophy
            // again.
            Helpers.instance.QUEUE_CUP_WIN = false;
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAP);
        }
        else
        {
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU);
        }
        HUDScript.Instance.EnableBackButton();
        HUDScript.Instance.ShowHUD();
    }
}
