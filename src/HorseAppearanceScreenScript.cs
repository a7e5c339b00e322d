/*
 * Runs a Unity screen where the player names the active horse and jockey and picks the jockey's
 * team colors and the horse's coat. Each choice is previewed on the front-end horse model and on
 * two icons. Init chooses the exit screen and subscribes to static selection events from country
 * selectors, locked texture buttons and the skin swatch panel, and OnDestroy removes the same four
 * handlers. Start hides the side panels and calls ScreenInit, which copies the active horse's
 * stored names and colors into the private fields. Tap handlers rewrite _jockeyColor or
 * _horseColor and then call UpdateHorseTextures. OnContinuePressed runs SaveData, which validates
 * the three labels and writes the fields back before the screen exits.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;
using DG.Tweening;

public class HorseAppearanceScreenScript : TTScreenBase
{
	
	public UILabel HorseNameLabel;
	public UILabel JockeyNameLabel;
	public UILabel NickNameLabel;
	
    /// <summary>
    /// Wrappers that tint the team-color and horse-color buttons; the SetTeamColorContainer and
    /// SetHorseColorContainer methods copy colors into them.
    /// </summary>
    public ColorWrapper PrimaryColorSprite;
    public ColorWrapper SecondaryColorSprite;
    public ColorWrapper HorseColorSprite;

	public GameObject ContinueButton;
	public GameObject TeamColorContainer;
	public GameObject HorseColorContainer;
	public GameObject HorseColorButton;
	
	public GameObject AfterFTUEHorseColorButton;

	public GameObject SpecialItemsButton;
	public UILabel SpecialItemsEquippedTotal;


	public GameObject TeamColorButton;
	
	public GameObject TeamColorScrim;
	public GameObject RightSideContainer;
	
	//Container jockeycolor stuff.
	public GameObject JockeyColor_BlackYellow;
	public GameObject JockeyColor_BlueYellow;
	public GameObject JockeyColor_GreenRed;
	public GameObject JockeyColor_OrangeWhite;
	public GameObject JockeyColor_PurpleWhite;
	public GameObject JockeyColor_RedWhite;
	public GameObject JockeyColor_SkyblueGreen;
	public GameObject JockeyColor_PinkWhite;
	
	/// <summary>
	/// Basic coat buttons, matched by GetHorseButtonFromColor against "Horse_" texture names.
	/// </summary>
	public GameObject HorseColor_Black;
	public GameObject HorseColor_Brown;
	public GameObject HorseColor_BrownLight;
	public GameObject HorseColor_Gray;
	
	/// <summary>
	/// Holds a shirt texture name with a "Shirt_" prefix, either a fixed two-color name or "Shirt_"
	/// plus a country; the cap texture name is derived by swapping that prefix for "Cap_".
	/// </summary>
	private string _jockeyColor;
	/// <summary>
	/// Holds a horse texture name such as "Horse_Black", looked up first among "Horse" textures and
	/// then among "Horse_Hybrid" ones.
	/// </summary>
	private string _horseColor;
	private string _jockeySkin;
	
	/// <summary>
	/// Renderer objects on the front-end horse, taken from its HorseTextureHelper in ScreenInit; if
	/// any of the four is null, UpdateHorseTextures skips repainting the model.
	/// </summary>
	private GameObject _jockeyShirt;
	private GameObject _jockeyHead;
	private GameObject _horseCap;
	private GameObject _horseBody;

	public GameObject HorseSwatchPanel;
	private HorseSkinSwatchPanel _horseSwatchPanel;

	public HorseAppearanceIcon HorseIcon;
	public HorseAppearanceIcon TeamHorseIcon;
	
	public GameObject FlashScrim;
	public GameObject FlashSprite;
	
	/// <summary>
	/// Screen opened by DelayedScreenExit, taken from "forcedNextScreen" in Init or else the share
	/// screen.
	/// </summary>
	private string _exitScreen;

	public GameObject SpecialItemsPanel;
	
	public override void Init(Hashtable screenParams)
	{
		if(screenParams!=null && screenParams.ContainsKey("forcedNextScreen"))
		{
			_exitScreen = screenParams["forcedNextScreen"].ToString();
		}
		else
		{
			_exitScreen = Screens.SCREEN_SHARE;
		}
		// These events are static, so the handlers stay attached until OnDestroy removes them;
		// running Init a second time would attach each handler twice.
		CountryColorSelector.OnSelected += OnCountryIconPressed;
		LockedHorseTextureButton.OnSelected += OnPremiumHorseColorSelect;
		HorseSkinSwatchPanel.OnSkinSelected += HorseSkinSwatchPanel_OnSkinSelected;
		HorseSkinSwatchPanel.OnPanelClosed += HorseSkinSwatchPanel_OnPanelClosed;

		BarnHelpers.Instance.EnableMainCamera();
	}

	/// <summary>
	/// Rebuilds both icons from the stored active horse record, not from the private color fields.
	/// </summary>
	private void HorseSkinSwatchPanel_OnPanelClosed()
	{
		if (TeamHorseIcon != null && HorseIcon != null)
		{
			TeamHorseIcon.SetHorseIcon(UserHorseManager.GetActiveHorse());
			HorseIcon.SetHorseIcon(UserHorseManager.GetActiveHorse());
		}
	}
	
	/// <summary>
	/// The chosen skin id is applied only near the end of the flash sequence.
	/// </summary>
	void HorseSkinSwatchPanel_OnSkinSelected (PremiumHorse premiumHorse)
	{
		StartCoroutine(CameraFlash(premiumHorse));
	}

	/// <summary>
	/// Casts each index from 0 to the name count minus one to AwardItem, so it relies on the enum
	/// values running contiguously from zero. For example, with 5 names and 2 equipped items the
	/// label reads "2/5 " plus the localized "EQUIPPED" text.
	/// </summary>
	private void UpdateSpecialItemsEquippedTotal()
	{
		var allAwardItemTypes = System.Enum.GetNames(typeof(AwardItem));
		int max = allAwardItemTypes.Length;
		int total = 0;
		
		for(int i = 0; i < max; i++)
		{
			bool isEquipped = AwardItemManager.IsAwardItemEquipped((AwardItem)i);
			if(isEquipped)
			{
				total++;
			}
		}
		
		SpecialItemsEquippedTotal.text = total + "/" + max + " " + (string)iLoc.T("EQUIPPED");
	}
	
	void Start()
	{
		RightSideContainer.SetActive(false);
		SpecialItemsPanel.SetActive(false);
		
		// The special items button appears only once FTUE no longer allows horse editing, which is
		// the same state in which OnHorseColorTapAfterFTUE sends coat taps to the swatch panel.
		SpecialItemsButton.SetActive(!FTUEManager.Instance.IsHorseEditingAllowed());
		
		_horseSwatchPanel = HorseSwatchPanel.GetComponent<HorseSkinSwatchPanel>();
		// The swatch panel gets its data before its object is hidden, so it is ready when shown
		// later.
		_horseSwatchPanel.SetData();
		HorseSwatchPanel.SetActive(false);
		FlashScrim.SetActive(false);
		FlashSprite.SetActive(false);
		
		ScreenInit();

		TeamHorseIcon.SetHorseIcon(UserHorseManager.GetActiveHorse());
		HorseIcon.SetHorseIcon(UserHorseManager.GetActiveHorse());
	}

	/// <summary>
	/// After a 0.25 s wait, plays the sound and scales the flash sprite from 0 to 1 over 0.1 s,
	/// hiding it when done. After another 0.05 s it shows the scrim and keeps it up for four
	/// end-of-frame waits, so the color change and the panel closing happen while the scrim is
	/// visible.
	/// </summary>
	IEnumerator CameraFlash(PremiumHorse premiumHorse)
	{
		yield return new WaitForSeconds(0.25f);
		AudioManager.instance.PlayPhotoFinishSound();
		FlashSprite.transform.localScale = Vector3.zero;
		FlashSprite.SetActive(true);
		FlashSprite.transform.DOScale(1, 0.1f).OnComplete(()=>{FlashSprite.SetActive(false);});
		yield return new WaitForSeconds(0.05f);
		FlashScrim.SetActive(true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		_horseColor = premiumHorse.id;
		_horseSwatchPanel.Close();
		FlashScrim.SetActive(false);
	}

	void OnViewBreedingUnlocks()
	{
		// The swatch object is activated before ShowBreedingPanel is called on its component.
		HorseSwatchPanel.SetActive(true);
		_horseSwatchPanel.ShowBreedingPanel();
	}

	void ScreenInit()
	{
		ScreenManager.Instance.SetBackgroundVisibility(false, BackgroundManager.Backgrounds.NORMAL);
		// The front-end horse at index 0 is treated as the player's horse.
		Transform playerHorse = BarnHelpers.Instance.GetFrontEndHorseAtIndex(0).transform;
		HorseTextureHelper textureHelper = playerHorse.GetComponent<HorseTextureHelper>();
		
		if(textureHelper!=null)
		{
			_jockeyShirt = textureHelper.Shirt;
			_jockeyHead = textureHelper.JockeyFace;
			_horseCap= textureHelper.Cap;
			_horseBody = textureHelper.Horse;
			
		}
		else
		{
			Logger.Error("Can't find the horse textures to color things.");
		}
		
		HorseNameLabel.text = UserHorseManager.GetActiveHorse().name;
		JockeyNameLabel.text = UserHorseManager.GetActiveHorse().jockeyname;
		
		
		var nickname = UserDataManager.Instance.userData.nickName;
		//logged out fix
		if(string.IsNullOrEmpty(nickname))
		{
		    nickname = UIUtils.GenerateGuestUsername();
		}
		
		NickNameLabel.text = nickname;
		
		// Set the Jockey and Horse color values
		_jockeyColor = UserHorseManager.GetActiveHorse().jockeycolor;
		_horseColor = UserHorseManager.GetActiveHorse().horsecolor;
		_jockeySkin = UserHorseManager.GetActiveHorse().jockeyskin;

		Logger.Debug("JOCKEY SKIN! " + _jockeySkin);
		
		// The team button is resolved in two steps. A fixed shirt name maps to its button, for
		// example "Shirt_GreenRed" to JockeyColor_GreenRed; otherwise Helpers maps the color to a
		// country sprite, where an empty string means no match. If both steps fail, only an error
		// is logged and the container keeps its current look.
		GameObject selectColor = GetJockeyButtonFromColor();
		var country = Helpers.instance.GetCountrySpriteFromJockeyColor(_jockeyColor);
		if (selectColor != null)
		{
			SetTeamColorContainerToButtonColor(selectColor);
		}
		else if (country != string.Empty)
		{
			SetTeamColorContainerToCountrySprite(country);
		}
		
		if(selectColor == null && country == string.Empty)
		{
			Logger.Error("HEY DIDN'T FIND A THING CALLED " + _jockeyColor.Replace("Shirt_", "Color_"));
		}

		AfterFTUEHorseColorButton.SetActive(true);

		UpdateHorseTextures();
		
		TeamColorContainer.SetActive(false);
		HorseColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);
		
		// The zoom and the right panel slide-in run as concurrent coroutines.
		StartCoroutine(Helpers.instance.SmoothZoomIn(33.0f));
		StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(RightSideContainer, 0.25f));

		UpdateSpecialItemsEquippedTotal();
	}

	void UpdateHorseTextures()
	{
		// For "Shirt_RedWhite", the shirt uses "Shirt_RedWhite" from the "Shirt" set and the cap
		// uses "Cap_RedWhite" from the "Caps" set.
		if(_jockeyShirt != null && _horseCap != null && _horseBody != null && _jockeyHead != null)
		{
			_jockeyShirt.GetComponent<Renderer>().material.mainTexture = Helpers.instance.GetTexture("Shirt", _jockeyColor, null);
			_horseCap.GetComponent<Renderer>().material.mainTexture = Helpers.instance.GetTexture("Caps", _jockeyColor.Replace("Shirt_", "Cap_"), null);
			_jockeyHead.GetComponent<Renderer>().material.mainTexture = Helpers.instance.GetTexture("Jockey_Face", _jockeySkin, null);
			var texture = Helpers.instance.GetTexture("Horse", _horseColor, null);
			// When no regular horse texture exists, the active horse's breed becomes "hybrid" and
			// the hybrid set is tried. That breed and the horsecolor below are written to the
			// stored horse immediately, not in SaveData.
			if (texture == null)
			{
				UserHorseManager.GetActiveHorse().breed = "hybrid";
				texture = Helpers.instance.GetTexture("Horse_Hybrid", _horseColor, null);
			}
			_horseBody.GetComponent<Renderer>().material.mainTexture = texture;
			UserHorseManager.GetActiveHorse().horsecolor = _horseColor;
		}
		else
		{
			Logger.Error("AHHHHH NO HORSE TEXTURESZZZZ");
		}
		
		// The icons are updated even when the model renderers are missing.
		TeamHorseIcon.SetHorseIconFromJockeyColorAndHorseColor(_jockeyColor, _horseColor, Color.white);
		HorseIcon.SetHorseIconFromJockeyColorAndHorseColor(_jockeyColor, _horseColor, Color.white);
	}

	public void OnContinuePressed()
	{
		if(AudioManager.instance!=null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// The screen exits only if SaveData succeeds. The 0.45 s delay lets the slide-out run
		// first, and Invoke finds DelayedScreenExit by its name string, so renaming that method
		// breaks the exit.
		if(SaveData())
		{
			UIUtils.PunchScale(ContinueButton);
			ScreenManager.Instance.CustomTransitionItemRight(RightSideContainer);
			Invoke("DelayedScreenExit", .45f);
		}
	}
	
	void GetHorseshoes()
	{
		ScreenManager.Instance.ShowBuyPremiumScreen();
	}
	
	public void DelayedScreenExit()
	{
		// Unity's overloaded equality makes this false once the component is destroyed, so a
		// pending exit then does nothing.
		if(this != null)
		{
			ScreenManager.Instance.InitializeNewScreen(_exitScreen);
		}
	}

	public bool SaveData()
	{
		// Checks the nickname, horse name and jockey name in that order and stops at the first
		// invalid one with a popup, returning false. Values checked before that point are already
		// written; for example, a valid nickname with an empty horse name saves the nickname and
		// then shows the horse-name popup.
		if(UIUtils.IsValidString(NickNameLabel.text))
		{
			Logger.Info("Saving nickname: " + NickNameLabel.text, "cyan");
			UserDataManager.Instance.userData.nickName = NickNameLabel.text;
		}
		else
		{
			// This popup button names no callback, while the horse and jockey popups call
			// OnNoHorseName and OnNoJockeyName on this object.
			PopupButton popupBtn = new PopupButton("OKAY", this.gameObject);
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoNickName"),popupBtn);
			return false;
		}
		
		if(UIUtils.IsValidString(HorseNameLabel.text))
		{
			UserHorseManager.GetActiveHorse().name = HorseNameLabel.text;
		}
		else
		{
			PopupButton popupBtn = new PopupButton("OKAY", this.gameObject, "OnNoHorseName");
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoHorseName"),popupBtn);
			return false;
		}
		
		if(UIUtils.IsValidString(JockeyNameLabel.text))
		{
			UserHorseManager.GetActiveHorse().jockeyname = JockeyNameLabel.text;
		}
		else
		{
			PopupButton popupBtn = new PopupButton("OKAY", this.gameObject, "OnNoJockeyName");
			ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoJockeyName"),popupBtn);		
			return false;
		}
		
		UserHorseManager.GetActiveHorse().jockeycolor = _jockeyColor;
		UserHorseManager.GetActiveHorse().horsecolor = _horseColor;
		UserHorseManager.GetActiveHorse().jockeyskin = _jockeySkin;

		if(UserHorseManager.GetActiveHorse().adultDate == null){
			UserHorseManager.GetActiveHorse().adultDate = TTDateTime.Now;
		}
		// Raises the FTUE phase to at least 1 and never lowers it.
		UserDataManager.Instance.userData.ftuePhaseIndex = Mathf.Max(UserDataManager.Instance.userData.ftuePhaseIndex, 1);
		
		return true;
		       
	}
	
	public void OnNoHorseName()
	{
		Logger.Debug("No horse name bro.");
	}
	
	public void OnNoJockeyName()
	{
		Logger.Debug("No Jockey Name bro.");
	}

	//opens the color selection panel for team color
	public void OnColorTap()
	{
		
		if(AudioManager.instance!=null)
		{
			AudioManager.instance.PlayButtonSound();
		}

		TeamColorContainer.SetActive(true);
		TeamColorScrim.SetActive(true);
		// Opens by setting the Y scale to 0 and tweening it to 1 over 0.2 s.
		TeamColorContainer.transform.localScale = new Vector3(1f, 0f, 1f);
		TeamColorContainer.transform.DOScaleY(1.0f, 0.2f);
	}
	
	//opens the horse color panel
	public void OnHorseColorTap()
	{
		HorseColorContainer.SetActive(true);
		TeamColorScrim.SetActive(true);
		HorseColorContainer.transform.localScale = new Vector3(1f, 0f, 1f);
		HorseColorContainer.transform.DOScaleY(1.0f, 0.2f);
	}
	
	public void OnHorseColorTapAfterFTUE()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// While FTUE allows editing, this opens the basic coat container; otherwise it fades in
		// the swatch panel's breeding view over 0.25 s.
		if(FTUEManager.Instance.IsHorseEditingAllowed())
		{
			OnHorseColorTap();
		}
		else
		{
			HorseSwatchPanel.SetActive(true);
			UIPanel swatchUIPanel = HorseSwatchPanel.GetComponent<UIPanel>();
			swatchUIPanel.alpha = 0f;
			
			if(swatchUIPanel != null)
			{
				DOTween.To(()=> swatchUIPanel.alpha,x=> swatchUIPanel.alpha = x, 1, 0.25f).SetEase(Ease.InSine);
			}
			_horseSwatchPanel.ShowBreedingPanel();
		}
	}

	public void OnSpecialItemSelectTap()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// After fading in the panel, hides the notification icon if a GoldenTackNotifComponent
		// exists in the scene.
		SpecialItemsPanel.SetActive(true);
		
		UIPanel specialItemsUIPanel = SpecialItemsPanel.GetComponent<UIPanel>();
		specialItemsUIPanel.alpha = 0f;
		
		if(specialItemsUIPanel != null)
		{
			DOTween.To(()=> specialItemsUIPanel.alpha,x=>specialItemsUIPanel.alpha = x, 1, 0.25f).SetEase(Ease.InSine);
		}

		//Try and remove the notification
		var notifComp = FindObjectOfType<GoldenTackNotifComponent>();
		
		if (notifComp != null)
		{
			notifComp.NotifIcon.SetActive(false);
		}
	}

	public void CloseSpecialItemsPanel()
	{
		AudioManager.instance.PlayButtonSound();
		
		UIPanel specialItemsUIPanel = SpecialItemsPanel.GetComponent<UIPanel>();
		// Recounts equipped items before the fade-out so the label reflects changes made in the
		// panel; the panel is deactivated when the 0.25 s fade completes.
		UpdateSpecialItemsEquippedTotal();
		
		if(specialItemsUIPanel != null)
		{
			DOTween.To(()=> specialItemsUIPanel.alpha,x=> specialItemsUIPanel.alpha = x, 0, 0.25f).SetEase(Ease.OutSine).OnComplete(()=>
			                                                                           {	
				                                                                           SpecialItemsPanel.SetActive(false);
			});
		}
	}
	
	public void OnNoColorTap()
	{
		if(AudioManager.instance!=null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		
		// Closes both containers and the scrim without changing the current colors.
		TeamColorContainer.SetActive(false);
		HorseColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);
	}

	public void OnJockeyColorSelect(GameObject button)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		TeamColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);

		// Button names have the form "Color_X", so "Color_PinkWhite" becomes "Shirt_PinkWhite".
		// Unlike the coat, the jockey color is written to the active horse right away.
		_jockeyColor = button.name.Replace("Color_", "Shirt_");
		UserHorseManager.GetActiveHorse().jockeycolor = _jockeyColor;
		SetTeamColorContainerToButtonColor(button);
		UpdateHorseTextures();
	}

	public void OnCountryIconPressed(CountryColorSelector selector)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		TeamColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);

		// The shirt name is "Shirt_" plus the selector's country, and the container shows the
		// selector icon's sprite.
		_jockeyColor = "Shirt_" + selector.Country;
		SetTeamColorContainerToCountrySprite(selector.CountryIcon.spriteName);
		UpdateHorseTextures();
	}

	void OnHorseColorSelect(GameObject button)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		HorseColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);
		// "HorseColor_Gray" becomes "Horse_Gray".
		_horseColor = button.name.Replace("HorseColor_", "Horse_");
		SetHorseColorContainerToButtonColor(button);
		UpdateHorseTextures();
	}

	void OnPremiumHorseColorSelect(LockedHorseTextureButton button)
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
		HorseColorContainer.SetActive(false);
		TeamColorScrim.SetActive(false);
		// Premium buttons carry the texture name directly.
		_horseColor = button.ActualTextureName;
		SetHorseColorContainerToSprite(button.ButtonSprite);
		UpdateHorseTextures();
	}

	/// <summary>
	/// Sets both child sprites on the chosen button to a plain square so their tint shows as a flat
	/// color, then copies those colors to the wrappers. Nothing changes if the button lacks a
	/// PrimaryColor or SecondaryColor child.
	/// </summary>
	void SetTeamColorContainerToButtonColor(GameObject btn)
	{
		var primary = btn.transform.FindChild("PrimaryColor");
		var secondary = btn.transform.FindChild("SecondaryColor");
		
		if(primary != null && secondary != null)
		{
			UISprite button_primary = primary.GetComponent<UISprite>();
			UISprite button_secondary = secondary.GetComponent<UISprite>();
			
			if(button_primary != null && button_secondary != null)
			{
                button_primary.spriteName = "16px_square";
                button_secondary.spriteName = "16px_square";

                PrimaryColorSprite.SetColor(button_primary.color);
                PrimaryColorSprite.GetComponent<UISprite>().spriteName = "16px_square";


                SecondaryColorSprite.SetColor(button_secondary.color);

			}
		}
	}

	/// <summary>
	/// Shows a country flag untinted on TeamColorButton's primary sprite and makes the secondary
	/// wrapper fully transparent. If the atlas has no sprite with that name, the previous sprite
	/// name stays.
	/// </summary>
	void SetTeamColorContainerToCountrySprite(string spriteName)
	{
		var primary = TeamColorButton.transform.FindChild("PrimaryColor");

		if (primary != null)
		{
			UISprite button_primary = primary.GetComponent<UISprite>();
			if (button_primary != null)
			{
				button_primary.color = Color.white;
				if (button_primary.atlas.GetSprite(spriteName) != null)
				{
					button_primary.spriteName = spriteName;
				}

				SecondaryColorSprite.SetColor(new Color(1f, 1f, 1f, 0f));
			}
		}

	}

	/// <summary>
	/// Shows the coat with the "UI_horse_color" sprite tinted in the button's color.
	/// </summary>
	void SetHorseColorContainerToButtonColor(GameObject btn)
	{
		var primary = btn.transform.FindChild("PrimaryColor");
		
		if(primary != null)
		{
			UISprite button_primary = primary.GetComponent<UISprite>();
			
			if(button_primary != null)
			{
                HorseColorSprite.GetComponent<UISprite>().spriteName = "UI_horse_color";
                HorseColorSprite.SetColor(button_primary.color);
			}
		}
	}

	/// <summary>
	/// Shows a premium coat as its own untinted sprite.
	/// </summary>
	void SetHorseColorContainerToSprite(UISprite sprite)
	{
		HorseColorSprite.SetColor(Color.white);
		HorseColorSprite.GetComponent<UISprite>().spriteName = sprite.spriteName;
	}




	/// <summary>
	/// Maps the eight fixed shirt names to their buttons; any other value, including country
	/// shirts, yields null, which ScreenInit uses to fall back to the country sprite.
	/// </summary>
	GameObject GetJockeyButtonFromColor()
	{
		GameObject button = null;
		
		
		switch(_jockeyColor)
		{
			case("Shirt_BlackYellow"):
				button = JockeyColor_BlackYellow;
				break;
			case("Shirt_BlueYellow"):
				button = JockeyColor_BlueYellow;
				break;
			case("Shirt_GreenRed"):
				button = JockeyColor_GreenRed;
				break;
			case("Shirt_OrangeWhite"):
				button = JockeyColor_OrangeWhite;
				break;
			case("Shirt_PurpleWhite"):
				button = JockeyColor_PurpleWhite;
				break;
			
			case("Shirt_PinkWhite"):
				button = JockeyColor_PinkWhite;
				break;
			case("Shirt_RedWhite"):
				button = JockeyColor_RedWhite;
				break;
			case("Shirt_SkyblueGreen"):
				button = JockeyColor_SkyblueGreen;
				break;

			//Get the button that uses the color, badass!
		}
		return button;
	}

	/// <summary>
	/// Maps the four basic coat names to their buttons and returns null for any other name.
	/// </summary>
	GameObject GetHorseButtonFromColor()
	{

		GameObject button = null;


		switch(_horseColor)
		{
			case("Horse_Black"):
				button = HorseColor_Black;
				break;
			case("Horse_Brown"):
				button = HorseColor_Brown;
				break;
			case("Horse_BrownLight"):
				button = HorseColor_BrownLight;
				break;
			case("Horse_Gray"):
				button = HorseColor_Gray;
				break;

			

			//Get the button that uses the color, badass!
		}
		return button;

	}

    /// <summary>
    /// Removes the four static handlers added in Init, so later events no longer reach this
    /// destroyed screen.
    /// </summary>
    void OnDestroy()
    {
        CountryColorSelector.OnSelected -= OnCountryIconPressed;
        LockedHorseTextureButton.OnSelected -= OnPremiumHorseColorSelect;
        HorseSkinSwatchPanel.OnSkinSelected -= HorseSkinSwatchPanel_OnSkinSelected;
		HorseSkinSwatchPanel.OnPanelClosed -= HorseSkinSwatchPanel_OnPanelClosed;
    }
}
