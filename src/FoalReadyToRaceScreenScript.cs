/*
 * Plays the foal-to-adult reveal. Start blanks the four attribute labels and bars and starts the
 * foal's grow-up sequence. A coroutine then fills each attribute bar and counts up its number in
 * turn, flashes the screen and graduates the foal. The OnFoalToAdult handler, subscribed just
 * before graduation, shows the adult's 3D model and name, and the continue button then slides in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FoalReadyToRaceScreenScript : MonoBehaviour {

    const int MAX_BAR_WIDTH = 521;

    [Header("Objects")]     
	public GameObject ContinueButton;
    GameObject _foal3D;
    public GameObject FlashScrim;
    public GameObject FlashSprite;   

    [Header("Attributes")]
	public UILabel Finish;
	public UILabel Stamina;
	public UILabel Accel;
	public UILabel TopSpeed;

    public UILabel BornDateLabel;
    public UILabel HorseTypeLabel;

	public UISprite FinishBar;
	public UISprite StaminaBar;
	public UISprite AccelBar;
	public UISprite TopSpeedBar;

	void  Start ()
	{
		ContinueButton.SetActive(false);
        FlashScrim.SetActive(false);
        FlashSprite.SetActive(false);

        AccelBar.fillAmount  = 0;
        FinishBar.fillAmount = 0;
        TopSpeedBar.fillAmount = 0;
        StaminaBar.fillAmount = 0;

		Accel.text    = "??";
		Finish.text   = "??";
		TopSpeed.text = "??";
		Stamina.text  = "??";
        BornDateLabel.text = "";
        HorseTypeLabel.text = "";

        BarnHelpers.Instance.EnableFoalFinalizeCamera();
        FoalManager.Instance.DoFoalGrowupSequence();

        HUDScript.Instance.DisableBackButton();
        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        StartCoroutine(DoBarAnimationSequence());
	}

	IEnumerator DoBarAnimationSequence()
    {
        // With no foal, the animation is skipped, but the continue button still appears.
        Horse foal = UserHorseManager.GetFoalIfExists();
        if (foal != null)
        {
            BornDateLabel.text = iLoc.T(iLocString.lblBorn) + ": " + foal.bornDate.ToShortDateString();
            HorseTypeLabel.text = iLoc.T(iLocString.TIER) + " " + foal.tier + " " + iLoc.T(foal.breed).ToUpper();

            // Every bar shares one maximum set by tier: tier 2 gives (2 + 1) × 100 = 300.
            float maxAttr = (foal.tier + 1) * 100;

            yield return new WaitForSeconds(0.4f);
            
            AudioManager.instance.PlayRatingCountupSound();
            // attr1 through attr4 feed top speed, acceleration, stamina and finish, in that order.
            // Each step waits for the previous bar to finish.
            yield return DoBarAnimation(foal.attr1, maxAttr, TopSpeed, TopSpeedBar);
            AudioManager.instance.PlayRatingCountupSound();
            yield return DoBarAnimation(foal.attr2, maxAttr, Accel, AccelBar);
            AudioManager.instance.PlayRatingCountupSound();
            yield return DoBarAnimation(foal.attr3, maxAttr, Stamina, StaminaBar);
            AudioManager.instance.PlayRatingCountupSound();
            yield return DoBarAnimation(foal.attr4, maxAttr, Finish, FinishBar);
            AudioManager.instance.PlayPhotoFinishSound();
            
            FlashSprite.transform.localScale = Vector3.zero;
            FlashSprite.SetActive(true);
            // The flash grows from zero to full size in 0.1 seconds and then hides itself.
            FlashSprite.transform.DOScale(1.0f, 0.1f).OnComplete(() => FlashSprite.SetActive(false));
            yield return new WaitForSeconds(0.05f);
            FlashScrim.SetActive(true);
            
            // Subscribed right before graduation, so the handler catches this one event.
            FoalManager.OnFoalToAdult += OnFoalToAdult;
            FoalManager.Instance.GraduateFoalToAdult();

            // Wait 4 frames for game object to be destroyed, otherwise colliders won't getet destroyed in time and we will show old and new foal
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            FlashScrim.SetActive(false);
        }

        StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(ContinueButton, 0f));
	}

    void OnFoalToAdult(Horse adultHorse)
    {
        // Unsubscribes on first call, so the handler runs once per graduation.
        FoalManager.OnFoalToAdult -= OnFoalToAdult;
        
        // The adult's model is chosen by its tier index and moved to the finalize pose.
        GameObject foal3dModel = BarnHelpers.Instance.GetFrontEndHorseAtIndex(adultHorse.tier);
        foal3dModel.transform.position = BarnHelpers.Instance.FoalFinalizePos.position;
        foal3dModel.transform.rotation = BarnHelpers.Instance.FoalFinalizePos.rotation;

        HorseTextureHelper textureHelper = foal3dModel.GetComponent<HorseTextureHelper>(); 
        textureHelper.Refresh();
        foal3dModel.SetActive(true);

        HorseTypeLabel.text = adultHorse.name;

        UIUtils.PunchScale(HorseTypeLabel.gameObject, new Vector3());

        AudioManager.instance.PlayDingNeigh();
    }

    public void OnContinueClicked()
    {
        // The OK button calls GoToMainMenu by name.
        PopupButton BtnOne = new PopupButton(iLocString.OKAY, gameObject, "GoToMainMenu");
        ScreenManager.Instance.CreateFTUEPopup(iLoc.T(iLocString.tutRegionDefeatedTitle), 
                                               iLoc.T(iLocString.lblFoalIsAdult), 
                                               BtnOne);
    }
    
    public void GoToMainMenu()
    {
        HUDScript.Instance.DisableBackButton();
        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU);
        
        PhotoFinish.Storage.PersistentData.SetDirty(true);
    }
    
	IEnumerator DoBarAnimation(float curAttr, float maxAttr, UILabel label, UISprite bar) {

        // The bar fills as a fraction of the maximum: 150 of 300 gives 0.5.
        float pctOfFullWidth = curAttr / maxAttr;

        DOTween.To(() => { return bar.fillAmount; }, x => bar.fillAmount = x, pctOfFullWidth, 1.2f);

        ScreenManager.Instance.AnimateText(label, 0, (int)curAttr, 1f, 0f);

		// Waiting the full 1.2-second tween length keeps the bars in sequence; the number count
		// finishes in 1 second.
		yield return new WaitForSeconds(1.2f);
	}

}
