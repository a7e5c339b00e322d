/*
 * Runs the breeding screen, where the player picks a standard, premium or hybrid horse and buys it
 * to breed a new foal or to start a race season. Init subscribes to the selection and back events
 * and starts InitializeSteeds, which spawns the three candidates one after another with a
 * texture-cycling preview and then turns their buttons on. A chosen horse goes through a confirm
 * popup to AttemptPurchase, which charges cash or premium currency and calls OnSuccessfulPurchase.
 * That either jumps to the horse appearance screen for a race season or plays the foal walk-out
 * and sunset montage, which leads to the final naming screen. CleanupObjects and
 * DestroySpawnedHorses tear down the preview horses on back, on completion and in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RenmeTec;
using UnityEngine;

/// <summary>
/// Screen controller that owns the breeding flow's UI containers, the spawned preview horses and
/// the horse being bought, from Init until OnDestroy.
/// </summary>
public class HorseBreedingScreenScript : TTScreenBase
{
    [Header("Containers")] 
    public GameObject SelectHorseTypeContainer;
    public GameObject MyHorseRatingsContainer;
    public GameObject FinalScreenContainer;
    public HybridCustomizationComponent HybridContainer;
    /// <summary>
    /// The standard and premium previews are clones created here and destroyed in
    /// DestroySpawnedHorses; the hybrid one is the shared BarnHelpers hybrid horse, which is only
    /// moved and deactivated.
    /// </summary>
    private GameObject _spawnedStandard;
    private GameObject _spawnedPremium;
    private GameObject _spawnedHybrid;

    [Header("Breeding buttons")] 
    public UISprite InfoPanelBacking;
    public UILabel InfoPanelLabel;
    public GameObject HorseshoeObject;
    public GameObject SpinnerObject;
    public HorseBreedingButton StandardHorseButton;
    public HorseBreedingButton PremiumHorseButton;
    public HorseBreedingButton HybridHorseButton;
    [Header("Auction Items")]
    public GameObject[] AuctionItems;
    public UILabel FinishValueLabel;
    public UILabel StaminaValueLabel;
    public UILabel AccelerationValueLabel;
    public UILabel TopSpeedValueLabel;
    public UILabel BreedingNameLabel;
    public UILabel MyFinishValueLabel;
    public UILabel MyStaminaValueLabel;
    public UILabel MyAccelerationValueLabel;
    public UILabel MyTopSpeedValueLabel;
    public UILabel MyNameLabel;
    public UILabel FinalFinishValueLabel;
    public UILabel FinalStaminaValueLabel;
    public UILabel FinalAccelerationValueLabel;
    public UILabel FinalTopSpeedValueLabel;
    public UILabel FinalNameLabel;
    public UILabel FinalLevelLabel;
    public UILabel GeneratingMessagelabel;
    /// <summary>
    /// The Horse picked by OnHorseChosen and the preview transform it belongs to; OnBackPressed
    /// compares the transform with the hybrid preview to tell whether hybrid customization is open.
    /// </summary>
    private Horse _selectedHorseToBreed;
    private Transform _selectedHorseTransform;
    /// <summary>
    /// The horse that results from a successful purchase; OnCameraFadeComplete and SaveData read
    /// it, so it must be set before the montage finishes.
    /// </summary>
    private Horse _finalHorse;
    /// <summary>
    /// Local Z the chosen preview horse walks to during the foal presentation, over 5 seconds.
    /// </summary>
    private float TARGET_Z_WALK_OUT = 10f;
    /// <summary>
    /// False while InitializeSteeds is still spawning, so OnRegenerateHorses ignores taps until all
    /// three buttons are shown.
    /// </summary>
    private bool _canRegenerate;
    /// <summary>
    /// Set from the "isRaceSeasonHorseSelect" screen parameter; it switches purchase results,
    /// camera, auction items and the info text.
    /// </summary>
    private bool _isRaceSeasonHorse;
    public Transform SpecialGraphicContainer;
    /// <summary>
    /// Tier number used to build the horse type keys, such as "3Standard".
    /// </summary>
    private int _tierOfNewHorses = 1;

    void Awake()
    {
    }

    /// <summary>
    /// Prepares the screen: reads the race-season flag, works out the tier, resets the containers,
    /// subscribes to events, fills in the active horse's stats for comparison and starts spawning
    /// the candidates.
    /// </summary>
    public override void Init(Hashtable screenParams)
    {
        FoalManager.Instance.HideFoalPoppit();
        SpecialGraphicContainer.gameObject.SetActive(false);
        if(screenParams != null && screenParams.ContainsKey("isRaceSeasonHorseSelect"))
            _isRaceSeasonHorse = (bool) screenParams["isRaceSeasonHorseSelect"];
        if (_isRaceSeasonHorse)
            SpecialGraphicContainer.gameObject.SetActive(true);
        foreach (var auctionItem in AuctionItems)
        {
            auctionItem.SetActive(_isRaceSeasonHorse);
        }
        
        // A normal breed produces the next tier up, while a race season uses the current tier:
        // with active tier 2 the keys become "3Standard" and so on, or "2Standard" in a race
        // season.
        _tierOfNewHorses = UserHorseManager.GetActiveHorseTier();
        if(!_isRaceSeasonHorse)
            _tierOfNewHorses += 1;
        // The front-end horse at index 3 is hidden while breeding and shown again by
        // CleanupObjects or the completion paths, but only when the tier-3 horse is an adult.
        BarnHelpers.Instance.GetFrontEndHorseAtIndex(3).SetActive(false);

        SelectHorseTypeContainer.SetActive(true);
        MyHorseRatingsContainer.SetActive(false);
        FinalScreenContainer.SetActive(false);

        HybridContainer.gameObject.SetActive(false);
        
        
        // These are static events; the handlers are added here and removed in OnDestroy, so each
        // Init must be matched by a destroy to avoid duplicate calls.
        HorseBreedingButton.OnHorseSelected += OnHorseChosen;
        ScreenManager.OnBackPressed += OnBackPressed;
        SelectPremiumBreedComponent.OnHorseSelected += OnHorseSelected;

        HUDScript.Instance.ShowHUD();
        ScreenManager.Instance.SetBackgroundVisibility(false, BackgroundManager.Backgrounds.NORMAL);
        BarnHelpers.Instance.IsBreedingActive = true;
        BarnHelpers.Instance.EnableBreedingCamera(!_isRaceSeasonHorse);

        MyHorseRatingsContainer.GetComponent<UIWidget>().SetAnchor(BarnHelpers.Instance.GetFrontEndHorseAtIndex(0));
        // The active horse's four attributes are shown with "N0" formatting, so 1234.6 displays as
        // "1,235".
        Horse currentHorse = UserHorseManager.GetActiveHorse();

        MyTopSpeedValueLabel.text = currentHorse.attr1.ToString("N0");
        MyAccelerationValueLabel.text = currentHorse.attr2.ToString("N0");
        MyStaminaValueLabel.text = currentHorse.attr3.ToString("N0");
        MyFinishValueLabel.text = currentHorse.attr4.ToString("N0");
        MyNameLabel.text = currentHorse.name;
        MyHorseRatingsContainer.transform.localScale = Vector3.zero;
        MyHorseRatingsContainer.SetActive(true);
        MyHorseRatingsContainer.transform.DOScale(0.6f, 0.2f);
        MyHorseRatingsContainer.SetActive(false);
        TTCameraFade.DoFadeIn(0.5f, null);
        StartCoroutine(InitializeSteeds());
    }

    /// <summary>
    /// Handler for the premium breed picker inside hybrid customization; it writes the chosen
    /// texture id and price into the horse already being bred, and ignores locked picks.
    /// </summary>
    private void OnHorseSelected(PremiumHorse horse, bool isUnlocked)
    {
        if (isUnlocked)
        {
            _selectedHorseToBreed.horsecolor = horse.id;
            // Cash takes priority: a premium horse with a cash cost above zero is bought with
            // cash, and only a zero cash cost falls back to the premium price.
            if (horse.costCash > 0)
            {
                _selectedHorseToBreed.cost = horse.costCash;
                _selectedHorseToBreed.costcurrency = "cash";
            }
            else
            {
                _selectedHorseToBreed.cost = horse.costPremium;
                _selectedHorseToBreed.costcurrency = "premium";
            }
        }
    }

    /// <summary>
    /// Handles a breeding button tap by breed string; standard and premium go straight to the
    /// purchase confirm, while hybrid opens customization first unless this is a race season.
    /// </summary>
    private void OnHorseChosen(Horse horse)
    {
        _selectedHorseToBreed = horse;
        if (horse.breed == "standard")
        {
            _selectedHorseTransform = _spawnedStandard.transform;
            OnConfirmSelect();
        }
        else if (horse.breed == "premium")
        {
            _selectedHorseTransform = _spawnedPremium.transform;
            OnConfirmSelect();
        }
        else if (horse.breed == "hybrid")
        {
            // Hybrid customization switches the type panel for the hybrid panel and moves the
            // camera; the last screen is reset so the back button returns here rather than
            // leaving.
            if (!_isRaceSeasonHorse)
            {
                ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_HORSEBREEDING);
                _selectedHorseTransform = _spawnedHybrid.transform;
                SelectHorseTypeContainer.SetActive(false);
                HybridContainer.gameObject.SetActive(true);
                // The initial premium selection is delayed by 0.1 seconds through Unity's Invoke,
                // which finds the method by name, so the string must match
                // SetInitialPremiumSelection.
                Invoke("SetInitialPremiumSelection", 0.1f);
                BarnHelpers.Instance.MoveBreedingCameraToPosTwo();
            }
            else
            {
                _selectedHorseTransform = _spawnedHybrid.transform;
                OnConfirmSelect();
            }
        }
    }
    private void SetInitialPremiumSelection(){HybridContainer.SetInitialSelection();}

    public void OnHybridComplete()
    {
        OnConfirmSelect();
    }

    /// <summary>
    /// Back from hybrid customization returns to the three-horse choice and restores the breeding
    /// camera; back from anywhere else removes the spawned horses.
    /// </summary>
    private void OnBackPressed()
    {
        if (_spawnedHybrid != null && _selectedHorseTransform == _spawnedHybrid.transform)
        {
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MYSTABLE);
            SelectHorseTypeContainer.SetActive(true);
            HybridContainer.gameObject.SetActive(false);
            BarnHelpers.Instance.EnableBreedingCamera(!_isRaceSeasonHorse);
        }
        else
        {
            CleanupObjects();
        }
    }

    /// <summary>
    /// Clears any old previews, shows the generating state, then spawns the three candidates one by
    /// one before enabling the buttons and regeneration.
    /// </summary>
    private IEnumerator InitializeSteeds()
    {
        // Removes previews from an earlier run, so a regenerate does not stack extra clones.
        DestroySpawnedHorses();
        InfoPanelBacking.color = new Color(0.5f, 0.4f, 0f, 1f);
        _canRegenerate = false;
        SelectHorseTypeContainer.gameObject.SetActive(true);
        InfoPanelLabel.text = iLoc.T("lblGeneratingHorses");
        if(_isRaceSeasonHorse)
            InfoPanelLabel.text = iLoc.T("Finding horses for Race Season...");
        SpinnerObject.SetActive(true);
        HorseshoeObject.SetActive(false);
        StandardHorseButton.HideButton();
        PremiumHorseButton.HideButton();
        HybridHorseButton.HideButton();
        // Each spawn is waited on in turn, so the preview animations run standard, then premium,
        // then hybrid, and never overlap.
        yield return StartCoroutine(SpawnStandardHorse());
        yield return StartCoroutine(SpawnPremiumHorse());
        yield return StartCoroutine(SpawnHybridHorse());
        yield return new WaitForEndOfFrame();
        InfoPanelBacking.color = new Color(0.1f, 0.5f, 0f, 1f);
        InfoPanelLabel.text = iLoc.T("lblTapToRegenerateHorses");
        SpinnerObject.SetActive(false);
        HorseshoeObject.SetActive(true);
        StandardHorseButton.ShowButton();
        PremiumHorseButton.ShowButton();
        HybridHorseButton.ShowButton();
        _canRegenerate = true;
    }

    /// <summary>
    /// Clones front-end horse 0 at the standard breeding spot, flickers through every horse texture
    /// with a tick sound, then keeps the texture the helper settles on and randomizes the stats.
    /// </summary>
    private IEnumerator SpawnStandardHorse()
    {
        _spawnedStandard = Instantiate(BarnHelpers.Instance.GetFrontEndHorseAtIndex(0));
        _spawnedStandard.SetActive(true);
        _spawnedStandard.name = "_spawnedStandard";
        _spawnedStandard.transform.SetParent(BarnHelpers.Instance.StandardHorseBreedingPos);
        _spawnedStandard.transform.localPosition = Vector3.zero;
        _spawnedStandard.transform.localRotation = Quaternion.identity;
        // The standard clone is scaled to 1.45 here; the premium clone keeps its prefab scale and
        // the hybrid uses 1.65.
        _spawnedStandard.transform.localScale = new Vector3(1.45f, 1.45f, 1.45f);
        // The horse data comes from HorseTypeManager by the tier-plus-breed key; its breed is then
        // set to the string OnHorseChosen switches on.
        Horse standardHorse = HorseTypeManager.Instance.GetHorseFromKey(_tierOfNewHorses + "Standard");
        standardHorse.breed = "standard";
        BarnHelpers.Instance.HideJockeyPieces(_spawnedStandard);

        yield return new WaitForEndOfFrame();
        // The wait grows each step to slow the flicker down: for 10 textures the waits are 0.010,
        // 0.021, … 0.109 seconds, about 0.6 seconds in all.
        float tickTimer = 0.01f;
        HorseTextureHelper helper = _spawnedStandard.GetComponent<HorseTextureHelper>();
        foreach (var texName in HorseTextureManager.Instance.horseTextures)
        {
            helper.PreviewHorseTexture(texName);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.011f;
        }
        // The texture name returned by SetTextures becomes the horse's color, which later names
        // the horse in the purchase log.
        standardHorse.horsecolor = helper.SetTextures();
        standardHorse = VaryHorse(standardHorse);
        
        AudioManager.instance.PlayDingNeigh();
        StandardHorseButton.InitializeWithHorse(standardHorse);
    }

    private IEnumerator SpawnPremiumHorse()
    {
        _spawnedPremium = Instantiate(BarnHelpers.Instance.GetFrontEndHorseAtIndex(0));
        _spawnedPremium.SetActive(true);
        _spawnedPremium.name = "_spawnedPremium";
        _spawnedPremium.transform.SetParent(BarnHelpers.Instance.PremiumHorseBreedingPos);
        _spawnedPremium.transform.localPosition = Vector3.zero;
        _spawnedPremium.transform.localRotation = Quaternion.identity;
        Horse premiumHorse = HorseTypeManager.Instance.GetHorseFromKey(_tierOfNewHorses + "Premium");
        premiumHorse.breed = "premium";
        BarnHelpers.Instance.HideJockeyPieces(_spawnedPremium);

        yield return new WaitForEndOfFrame();
        float tickTimer = 0.01f;
        HorseTextureHelper helper = _spawnedPremium.GetComponent<HorseTextureHelper>();
        // Same flicker as the standard horse, with a step of 0.015, so 10 textures take about 0.78
        // seconds.
        foreach (var texName in HorseTextureManager.Instance.horseTextures)
        {
            helper.PreviewHorseTexture(texName);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.015f;
        }
        premiumHorse.horsecolor = helper.SetTextures();
        premiumHorse = VaryHorse(premiumHorse);
        AudioManager.instance.PlayDingNeigh();
        PremiumHorseButton.InitializeWithHorse(premiumHorse);
    }

    /// <summary>
    /// Places the shared hybrid horse, previews the active horse's texture blended with each
    /// unlocked premium texture, then picks one at random and stores both texture names on the
    /// hybrid data.
    /// </summary>
    private IEnumerator SpawnHybridHorse()
    {
        // Not a clone: this is BarnHelpers' own hybrid horse, so DestroySpawnedHorses only
        // deactivates it.
        _spawnedHybrid = BarnHelpers.Instance.HybridHorse.gameObject;
        _spawnedHybrid.transform.SetParent(BarnHelpers.Instance.HybridHorseBreedingPos);
        _spawnedHybrid.transform.localPosition = Vector3.zero;
        _spawnedHybrid.transform.localRotation = Quaternion.identity;
        _spawnedHybrid.transform.localScale = new Vector3(1.65f, 1.65f, 1.65f);
        _spawnedHybrid.gameObject.SetActive(true);
        Horse hybridHorse = HorseTypeManager.Instance.GetHorseFromKey(_tierOfNewHorses + "Hybrid");
        hybridHorse.breed = "hybrid";
        

        yield return new WaitForEndOfFrame();
        _spawnedHybrid.GetComponent<Animation>().CrossFade("Idle_01", 0.1f);
        // The wait starts at 0.03 and grows by 0.02, clamped to 0.1: 0.03, 0.05, 0.07, 0.09, then
        // 0.1 for every later texture.
        float tickTimer = 0.03f;

        HybridHorseHelper hybridHelper = BarnHelpers.Instance.HybridHorse;
        hybridHelper.SetColor(Color.white);
        hybridHelper.SetBlendAmount(1.0f);
        Texture activeHorseTex;
        // The first blend texture comes from the "Horse_Hybrid" set when the active horse is
        // itself a hybrid, and from the "Horse" set otherwise.
        if (UserHorseManager.GetActiveHorse().breed == "hybrid")
        {
            activeHorseTex = Helpers.instance.GetTexture("Horse_Hybrid", UserHorseManager.GetActiveHorse().horsecolor);
        }
        else
        {
            activeHorseTex = Helpers.instance.GetTexture("Horse", UserHorseManager.GetActiveHorse().horsecolor);
        }

        foreach (var texName in PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames())
        {
            hybridHelper.SetTextures(activeHorseTex as Texture2D, Helpers.instance.GetTexture("Horse_Hybrid", texName) as Texture2D, UserHorseManager.GetActiveHorse().horsecolor, texName);
            AudioManager.instance.PlayTickSound();
            yield return new WaitForSeconds(tickTimer);
            tickTimer += 0.02f;
            tickTimer = Mathf.Clamp(tickTimer, 0.0f, 0.1f);
        }

        // Random.Range with integers excludes the upper bound, so with 4 unlocked textures the
        // index is 0 to 3.
        int rand = Random.Range(0, PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames().Count);
        hybridHorse.horsecolor = PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames()[rand];
        hybridHelper.SetTextures(activeHorseTex as Texture2D, Helpers.instance.GetTexture("Horse_Hybrid", hybridHorse.horsecolor) as Texture2D, UserHorseManager.GetActiveHorse().horsecolor, hybridHorse.horsecolor);
        hybridHorse.hybridColorMod = Color.white;
        hybridHorse.hybridblendamount = 1.0f;
        // Texture one is the active horse's color and texture two the picked premium one, matching
        // the blend the helper was just given.
        hybridHorse.hybridtextureone = UserHorseManager.GetActiveHorse().horsecolor;
        hybridHorse.hybridtexturetwo = hybridHorse.horsecolor;
        hybridHorse = VaryHorse(hybridHorse);
        
        AudioManager.instance.PlayDingNeigh();
        HybridHorseButton.InitializeWithHorse(hybridHorse);
        HybridContainer.SetSelectedHorse(hybridHorse.horsecolor);
        // Seeds the hybrid panel with the picked texture and shows the cost with a thousands
        // separator, for example 15000 as "15,000".
        HybridContainer.CostLabel.text = hybridHorse.cost.ToString("#,0");
    }

    /// <summary>
    /// Raises each of the four attributes by a random 0 to 5, copies the results into the minimum
    /// attributes and stamps the breeding tier.
    /// </summary>
    Horse VaryHorse(Horse horse)
    {
        horse.attr1 = Vary(horse.attr1);
        horse.attr2 = Vary(horse.attr2);
        horse.attr3 = Vary(horse.attr3);
        horse.attr4 = Vary(horse.attr4);
        horse.minAttr1 = horse.attr1;
        horse.minAttr2 = horse.attr2;
        horse.minAttr3 = horse.attr3;
        horse.minAttr4 = horse.attr4;
        horse.tier = _tierOfNewHorses;
        return horse;
    }

    /// <summary>
    /// Regenerating asks for confirmation first; AttemptRegenerate is called by name from the popup
    /// button.
    /// </summary>
    public void OnRegenerateHorses()
    {
        if (_canRegenerate)
        {
            PopupButton confirmButton = new PopupButton("YES", this.gameObject, "AttemptRegenerate");
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("lblConfirmBreedingRegenerate"), confirmButton);
        }
    }

    /// <summary>
    /// The confirm popup calls AttemptPurchase by name on this object, so that string must match
    /// the method.
    /// </summary>
    public void OnConfirmSelect()
    {
        PopupButton confirmButton = new PopupButton("YES", this.gameObject, "AttemptPurchase");
        ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupHorseSelectConfirm"), confirmButton);
    }

    /// <summary>
    /// Charges the selected horse's cost in its currency if the player can afford it, logging the
    /// breed, color and tier as the spend reason, and only then moves on to OnSuccessfulPurchase.
    /// </summary>
    public void AttemptPurchase()
    {
        int price = _selectedHorseToBreed.cost;
        string costCurrency = _selectedHorseToBreed.costcurrency;
        bool purchaseComplete = false;

        // The balance check uses >=, so a balance equal to the price is enough.
        if (costCurrency == "cash")
        {
            if (UserDataManager.Instance.userData.cash >= price)
            {
                ResourceManager.Instance.DeductCash(price, ResourceManager.Category.Breeding,(_selectedHorseToBreed.breed + "_" + _selectedHorseToBreed.horsecolor + "_tier" + _selectedHorseToBreed.tier));
                purchaseComplete = true;
            }
            else
            {
                CreateInsufficientCashPopup();
            }
        }
        else if (costCurrency == "premium")
        {
            if (UserDataManager.Instance.userData.premium >= price)
            {
                ResourceManager.Instance.DeductPremium(price, ResourceManager.Category.Breeding, (_selectedHorseToBreed.breed + "_" + _selectedHorseToBreed.horsecolor + "_tier" + _selectedHorseToBreed.tier));
                purchaseComplete = true;
            }
            else
            {
                CreateInsufficientPremiumPopup();
            }
        }
        else
        {
            // Any currency other than "cash" or "premium" only logs; no charge and no success
            // path.
            Logger.Error("Error, no purchase type (cash or premium)");
        }

        if (purchaseComplete)
        {
            HUDScript.Instance.DoHUDUpdate();
            OnSuccessfulPurchase();
        }

        Logger.Debug("ATTEMPT PURCHASE");
    }

    /// <summary>
    /// Regeneration costs 2 premium currency and reruns the whole spawn sequence.
    /// </summary>
    public void AttemptRegenerate()
    {
        if (UserDataManager.Instance.userData.premium >= 2)
        {
            ResourceManager.Instance.DeductPremium(2, ResourceManager.Category.Breeding, ("regenerate"));    
            HUDScript.Instance.DoHUDUpdate();
            StartCoroutine(InitializeSteeds());
        }
        else
        {
            CreateInsufficientPremiumPopup();
        }
    }

    void CreateInsufficientCashPopup()
    {
        ResourceManager.Instance.CreateInsufficientCashPopup("upgradeNotEnoughCash", "breedingNotEnoughBucks");
    }

    void CreateInsufficientPremiumPopup()
    {
        ResourceManager.Instance.CreateInsufficientHorseshoesPopup("upgradeNeedHorseshoes", "breedingNotEnoughShoes");
    }

    /// <summary>
    /// For a normal breed, builds the final horse from the selected horse and the active horse; for
    /// a race season, the selected horse itself becomes the next-tier adult and the screen goes to
    /// the horse appearance screen.
    /// </summary>
    public void OnSuccessfulPurchase()
    {
        if (!_isRaceSeasonHorse)
        {
            // A hybrid result takes its blend settings from the hybrid helper as the player left
            // them in customization, not from the values stored at spawn time.
            _finalHorse = HorseTypeManager.Instance.GetNewBredHorse(_selectedHorseToBreed, UserHorseManager.GetActiveHorse());
            if (_finalHorse.breed == "hybrid")
            {
                HybridHorseHelper hybridHelper = BarnHelpers.Instance.HybridHorse;

                _finalHorse.hybridColorMod = hybridHelper.GetColor();
                _finalHorse.hybridblendamount = hybridHelper.GetBlendAmount();
                _finalHorse.hybridtextureone = hybridHelper.GetTextureOneName();
                _finalHorse.hybridtexturetwo = hybridHelper.GetTextureTwoName();
                // The blended texture is saved under a name built from the active tier, such as
                // "customhybrid_2", and that name becomes the horse's color.
                string name = "customhybrid_" + UserHorseManager.GetActiveHorseTier();
                HybridTextureManager.Instance.SaveHybridTexture(hybridHelper.GetTextureOne(),
                    hybridHelper.GetTextureTwo(), hybridHelper.GetColor(),
                    hybridHelper.GetBlendAmount(), name);
                _finalHorse.horsecolor = name;
            }
        }

        if (_isRaceSeasonHorse)
        {
            TimedSeasonManager.BeginSeason();
            Horse currentHorse = UserHorseManager.GetActiveHorse();
            // Race-season horses skip GetNewBredHorse and the foal stage: the candidate keeps its
            // spawned stats, takes the current jockey and is made an adult straight away.
            _finalHorse = _selectedHorseToBreed;
            _finalHorse.jockeycolor = currentHorse.jockeycolor;
            _finalHorse.jockeyname = currentHorse.jockeyname;
            _finalHorse.lifeStage = Horse.LifeStage.ADULT;
            // Stored under the candidate's own tier, which in a race season equals the active
            // tier.
            UserHorseManager.SetNextTierHorse(_finalHorse, _finalHorse.tier);
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
            RegionDataManager.Instance.ChangeCurRegion(currentHorse.tier);
            RegionDataManager.Instance.ChangeCurViewingRegion(currentHorse.tier);
            BarnHelpers.Instance.IsBreedingActive = false;
            // Breeding ends here without CleanupObjects, so horse 3 is re-shown with the same
            // adult check used there.
            if (BarnHelpers.Instance != null && BarnHelpers.Instance.GetFrontEndHorseAtIndex(3) != null &&
                UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
            {
                BarnHelpers.Instance.GetFrontEndHorseAtIndex(3).SetActive(true);
            }
            BarnHelpers.Instance.RefreshStable(false);
            Hashtable ht = new Hashtable();
            // The appearance screen gets "forcedNextScreen" so it continues to the live event
            // screen afterwards.
            ht.Add("forcedNextScreen", Screens.SCREEN_LIVE_EVENT);
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.NONE, true, ht);
        }
        else
        {
            DoFoalPresentation();
        }
    }

    /// <summary>
    /// Walks the chosen horse out, hides the choice UI, saves the new horse and plays the sunset
    /// montage; OnCameraFadeComplete continues once the montage reports it is done.
    /// </summary>
    private void DoFoalPresentation()
    {
        // Starts the trot animation and sound; the trot sound is stopped when the 5-second move
        // finishes.
        DoHorseLocomotion(_selectedHorseTransform);
        _selectedHorseTransform.DOLocalMoveZ(TARGET_Z_WALK_OUT, 5f)
            .OnComplete(() => { AudioManager.instance.StopTrot(); });
        SelectHorseTypeContainer.SetActive(false);
        StandardHorseButton.HideButton();
        PremiumHorseButton.HideButton();
        HybridHorseButton.HideButton();
        MyHorseRatingsContainer.SetActive(false);
        // The foal is saved here before it has a name; SaveData stores it again once the player
        // confirms a name.
        UserHorseManager.SetNextTierHorse(_finalHorse);
        GameObject go = Instantiate(AssetLoader.Load<GameObject>("Prefabs/SunsetMontage"));
        if (go != null)
        {
            // MontageSunset.OnComplete is static; the handler removes itself in
            // OnCameraFadeComplete so later montages do not call this screen again.
            MontageSunset.OnComplete += OnCameraFadeComplete;
        }
        else
        {
            Logger.Error("Failed to load sunset montage");
            OnCameraFadeComplete();
        }
    }

    /// <summary>
    /// After the montage, clears the previews, fills the final screen with the foal's name and
    /// tier, loads the foal model and schedules two training reminders.
    /// </summary>
    public void OnCameraFadeComplete()
    {
        HybridContainer.gameObject.SetActive(false);
        MontageSunset.OnComplete -= OnCameraFadeComplete;
        CleanupObjects();
        AudioManager.instance.PlayBackgroundMusic();
        TTCameraFade.DoFadeIn(0.5f, null);

        // The new foal's stats stay hidden on the final screen and show as "??".
        FinalTopSpeedValueLabel.text = "??";
        FinalAccelerationValueLabel.text = "??";
        FinalStaminaValueLabel.text = "??";
        FinalFinishValueLabel.text = "??";
        FinalNameLabel.text = _finalHorse.name;
        // The level line is built from the localized "TIER", the tier number, the localized breed
        // in upper case and "FOAL", for example tier 3 standard giving "TIER 3 STANDARD FOAL" if
        // the strings translate to themselves.
        FinalLevelLabel.text = iLoc.T("TIER") + " " + _finalHorse.tier + " " +
                               iLoc.T(_finalHorse.breed).ToUpper() + " FOAL";
        FinalScreenContainer.SetActive(false);
        StartCoroutine(ScreenManager.Instance.CustomTransitionLeftFromRight(FinalScreenContainer,3f));
        
        HorseAnimationHelper helper = BarnHelpers.Instance.GetFrontEndHorseAtIndex(0).GetComponent<HorseAnimationHelper>();
        if (helper != null)
        {
            helper.GoToIdle();        
        }
        BarnHelpers.Instance.EnableFinalBreedingCamera();
        FoalManager.Instance.LoadFoalPrefab(_finalHorse, true);
        // Reminder times come from the foal's training span: for 7200 seconds, the first fires
        // after 3600 seconds and the second after 7200 − 620 = 6580 seconds.
        System.TimeSpan trainingDuration = _finalHorse.adultDate - _finalHorse.bornDate;

        double halfTime = trainingDuration.TotalSeconds / 2;
        double secondReminderTime = trainingDuration.TotalSeconds - 620;

        NotificationManager.Instance.ScheduleLocalNotif((int)halfTime, iLoc.T("foalSecretNotifOne"), NotificationManager.NotifType.FOAL_TRAINING);
        NotificationManager.Instance.ScheduleLocalNotif((int)secondReminderTime, iLoc.T("foalSecretNotifTwo"), NotificationManager.NotifType.FOAL_TRAINING);
    }

    public void GoToCashShop()
    {
        ScreenManager.Instance.ShowBuyCashScreen();
        if(AudioManager.instance != null)
            AudioManager.instance.PlayButtonSound();
    }

    public void GoToPremiumShop()
    {
        ScreenManager.Instance.ShowBuyPremiumScreen();
        if(AudioManager.instance != null)
            AudioManager.instance.PlayButtonSound();
    }

    /// <summary>
    /// Adds a random whole number from 0 to 5 (the integer Random.Range excludes 6); the += only
    /// changes the local copy.
    /// </summary>
    float Vary(float number)
    {
        int rand = Random.Range(0, 6);
        return number += rand;
    }

    /// <summary>
    /// Sets the given horse to idle and swaps the trot sound for a snort, doing nothing if it has
    /// no HorseAnimationHelper.
    /// </summary>
    void DoHorseIdle(Transform horseTransform)
    {
        if (this != null)
        {
            HorseAnimationHelper helper = horseTransform.GetComponent<HorseAnimationHelper>();
            if (helper != null)
            {
                helper.GoToIdle();
                AudioManager.instance.StopTrot();
                AudioManager.instance.PlayHorseSnort();
            }
        }
    }
    
    /// <summary>
    /// Confirms the named foal: only when SaveData succeeds does it grant the first-breed
    /// achievement, go to foal training and end breeding mode.
    /// </summary>
    public void OnFinalizeSelect()
    {
        if(AudioManager.instance != null)
            AudioManager.instance.PlayButtonSound();
            
        if (SaveData())
        {
            AchievementManager.Instance.SetAchievementComplete("ach_firstbreed");
            ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
            ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING, "TWEEN_NONE");
            BarnHelpers.Instance.IsBreedingActive = false;
            if(BarnHelpers.Instance != null && BarnHelpers.Instance.GetFrontEndHorseAtIndex(3) != null && UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
            {
                BarnHelpers.Instance.GetFrontEndHorseAtIndex(3).SetActive(true);
            }
        }
    }

    void DoHorseLocomotion(Transform horseTransform)
    {
        HorseAnimationHelper helper = horseTransform.GetComponent<HorseAnimationHelper>();
        if (helper != null)
        {
            helper.GoToTrot();
            AudioManager.instance.PlayTrot();
        }
    }

    /// <summary>
    /// Takes the foal's name from the final screen label and saves the horse again; an empty name
    /// shows a popup and returns false so the screen stays open.
    /// </summary>
    private bool SaveData()
    {
        if (FinalNameLabel.text != string.Empty)
        {
            _finalHorse.name = FinalNameLabel.text;
            UserHorseManager.SetNextTierHorse(_finalHorse);
            return true;
        }
        else
        {
            PopupButton confirmButton = new PopupButton("OKAY", this.gameObject, null);
            ScreenManager.Instance.CreateMiniPopup(iLoc.T("popupNoHorseName"), confirmButton);
            return false;
        }
    }

    /// <summary>
    /// Undoes Init: removes the three event handlers, ends breeding mode, restores the jockey and
    /// removes the preview horses.
    /// </summary>
    void OnDestroy()
    {
        HorseBreedingButton.OnHorseSelected -= OnHorseChosen;
        ScreenManager.OnBackPressed -= OnBackPressed;
        SelectPremiumBreedComponent.OnHorseSelected -= OnHorseSelected;
        ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
        BarnHelpers.Instance.IsBreedingActive = false;
        BarnHelpers.Instance.ReenableJockey();
        CleanupObjects();
    }

    /// <summary>
    /// Stops the trot sound, removes the previews and re-shows front-end horse 3 only when the
    /// tier-3 horse is an adult.
    /// </summary>
    void CleanupObjects()
    {
        AudioManager.instance.StopTrot();
        DestroySpawnedHorses();
        if (BarnHelpers.Instance != null && BarnHelpers.Instance.GetFrontEndHorseAtIndex(3) != null && UserHorseManager.GetHorseByTier(3).lifeStage == Horse.LifeStage.ADULT)
        { 
            BarnHelpers.Instance.GetFrontEndHorseAtIndex(3).SetActive(true);
        }
    }

    /// <summary>
    /// The hybrid preview is shared, so it is hidden, while the standard and premium clones are
    /// destroyed.
    /// </summary>
    void DestroySpawnedHorses()
    {
        if (BarnHelpers.Instance.HybridHorse != null)
        {
            BarnHelpers.Instance.HybridHorse.gameObject.SetActive(false);
        }
        
        if (_spawnedPremium != null)
        {
            Destroy(_spawnedPremium);
        }

        if (_spawnedStandard != null)
        {
            Destroy(_spawnedStandard);
        }
    }

    /// <summary>
    /// Hides the final screen before the screenshot is requested; ReEnableControls shows it again
    /// once OnShareReady has the image.
    /// </summary>
    public void OnShareButtonPressed()
    {
        FinalScreenContainer.SetActive(false);
        TTScreenshotMaker.Instance.GetScreenshot(OnShareReady);
        if(AudioManager.instance != null)
            AudioManager.instance.PlayButtonSound();
    }

    /// <summary>
    /// Shares the screenshot with a fixed message and then destroys the texture, since it is not
    /// used after the share call.
    /// </summary>
    private void OnShareReady(Texture2D screenGrab)
    {
        string ShareText = ("Check out my new thoroughbred foal in #photofinish! http://share.example/photofinishracing");

        TTNativeUtils.Instance.ShareMedia(ShareText, screenGrab);
        Destroy(screenGrab);
        ReEnableControls();
    }

    private void ReEnableControls()
    {
        FinalScreenContainer.SetActive(true);
    }
}
