/*
 * Shows a popup for earning free premium currency. On Awake it shows the HUD without its add
 * button, covers the Facebook button with a scrim if the user is already logged in, and sets up
 * the Tapjoy button. Leaving restores the add button and slides the popup down, and a completed
 * rewarded video grants one premium unit.
 */
using UnityEngine;
using System;

public class FreeHorseshoesScreenScript : TTPopupBase {

    public GameObject FacebookButtonScrim;
    public TapjoyButtonComponent TapjoyButton;

    void Awake() { 
        PopupInit();
        HUDScript.Instance.ShowHUD();
    	HUDScript.Instance.SetAddButtonVisibility(false);

    	FacebookButtonScrim.SetActive(false);
        if (FacebookManager.Instance != null && FacebookManager.Instance.IsLoggedIn()) {
            FacebookButtonScrim.SetActive(true);
        }

        TapjoyButton.Initialize(TTStoreItemTag.premium);
    }

    public void OnExitScreen() {
		AudioManager.instance.PlayButtonSound();
        HideScreen();
    }
    
    /// <summary>
    /// With no callback given, the slide-down ends by closing the popup.
    /// </summary>
    public void HideScreen(Action exitFunction = null) {
        if (exitFunction == null) {
            exitFunction = ClosePopup;
        }
        
        HUDScript.Instance.SetAddButtonVisibility(true);
        HUDScript.Instance.DoHUDUpdate();
        UIUtils.SlideDown(gameObject, .25f, exitFunction);
    }


    public void OnFacebookPressed() {
    	FacebookConnector.ConnectWithConfirmation(() => {
    		// The login state is checked again after the connect flow, so the scrim appears only
    		// after a successful login.
    		if (FacebookManager.Instance != null && FacebookManager.Instance.IsLoggedIn()) {
    			FacebookButtonScrim.SetActive(true);
    		}
    	});
    }

    public void OnPromoCodePressed() {
    	ScreenManager.Instance.ShowOfferCodePopup();
    	HideScreen();
    }

    public void OnEarnPressed() {
        AdManager.Instance.ShowVideoAd(OnVideoComplete, 1, "FreeHorseshoesScreen");
    }

    public void OnVideoComplete(bool success) {
        if (success) {
            // Adds one premium unit, refreshes the HUD and shows the reward popup.
            ResourceManager.Instance.AddPremium(1, ResourceManager.Category.ADS, "FreeHorseshoesScreen");
            HUDScript.Instance.DoHUDUpdate();
            ScreenManager.Instance.CreateRewardPopup(0, 1, "");
        }
    }
}
