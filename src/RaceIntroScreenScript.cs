/*
 * Shows the pre-race intro panel for the active mission: title, progress text, reward, optional
 * seasonal flowers and championship silk reward, then the player's starting lane. Start fills the
 * labels, runs the premium-horse scan and slides the panel up from the bottom. Half a second
 * later, DelayedStartPosShow slides the lane badge in. If a rival horse carries a premium texture,
 * a side panel slides in and a fake horse is spawned for the intro; that horse is destroyed when
 * the race starts. The start button is guarded so the countdown state is requested only once per
 * screen.
 */
using DG.Tweening;
using UnityEngine;

public class RaceIntroScreenScript : MonoBehaviour
{
    public CurrencyIcon CurrencyIconSprite;
    public GameObject RaceIntroContainer;
    public GameObject StartRaceButton;
    public UILabel RaceTitleText;
    public UILabel RaceDescriptionText;
    public UILabel RaceRewardAmt;
    public Transform StartPosContainer;
    public UILabel StartPosText;
    public UISprite Flowers;
    public MapHeaderImage MapHeader;

    // Silk unlock for championship mode
    public GameObject SilkUnlock;
    public UISprite SilkUnlockFlag;
    public UILabel SilkUnlockLabel;

    // Premium horse stuff
    public GameObject FakePremiumHorsePrefab;
    [Header("Premium Horse Components")]
    public Transform PremiumContainer;
    public UILabel TextureLabel;
    public UISprite TextureSprite;
    public UILabel HorseBreedingInfoLabel;
    public GameObject MedalContainer;
    public UILabel HorseRarityLabel;
    public UISprite HorseMedalSprite;

    /// <summary>
    /// Spawned copy of FakePremiumHorsePrefab. This script owns it: it is replaced on each new
    /// premium find and destroyed in StartRace.
    /// </summary>
    private GameObject _generatedFakePremiumHorse;
    /// <summary>
    /// Cleared by the first start-button press and never set back, so later presses do nothing.
    /// </summary>
    private bool _allowInput = true;

    /// <summary>
    /// Both containers start hidden; only DelayedStartPosShow and CheckForPremiumHorseFound turn
    /// them on.
    /// </summary>
    private void Awake()
    {
        StartPosContainer.gameObject.SetActive(false);
        PremiumContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Names the label after the horse in the given lane and anchors it to that horse's transform
    /// at a fixed 400x100 size. An empty lane leaves the label untouched.
    /// </summary>
    private void SetLabelToHorse(UILabel label, int horseIdx)
    {
        HorseController horseController = HorseManager.Instance.HorseControllers[horseIdx];
        if (horseController != null)
        {
            label.text = horseController.GetHorse().name;
            label.SetAnchor(horseController.HorseTransform.gameObject);
            label.transform.position = Vector3.zero;
            label.width = 400;
            label.height = 100;
        }
    }

    private void Start()
    {
        // Runs before the null check below, so it reads UserDataManager.Instance directly.
        UpdateChampionsModeFlagsAndSilks();
        if (UserDataManager.Instance != null)
        {
            Mission mission = UserDataManager.Instance._activeMission;
            RaceTitleText.text = Helpers.instance.GetRaceNameFromType(mission.type);
            Flowers.gameObject.SetActive(false);
            MapHeader.SetImage(mission.type);
            // Seasonal and training races replace the generic race name with the season name and
            // show that season's flower sprite. Other types keep the flowers hidden.
            if (mission.type == "seasonal" || mission.type == "training")
            {
                RaceTitleText.text = TimedSeasonManager.GetSeasonNameFromRaceIndex(mission.idx);
                Flowers.spriteName = TimedSeasonManager.GetSpriteNameFromRaceIndex(mission.idx);
                Flowers.gameObject.SetActive(true);
            }
            if (mission.type == "championship")
            {
                // Runs after UpdateChampionsModeFlagsAndSilks, which set the flag from
                // CUR_VIEWING_REGION; this call uses CUR_REGION.
                MapHeader.SetFlag(RegionDataManager.Instance.CUR_REGION);
            }
            RaceDescriptionText.text = RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(mission.type, RegionDataManager.Instance.CUR_REGION);
            // The "#,###" format turns 1234567 into "1,234,567". A zero reward would format as an
            // empty number, and the check below clears the whole label for any reward of zero or
            // less.
            RaceRewardAmt.text = iLoc.T((LocalizationKey)"REWARD") + ":  " + mission.reward.ToString("#,###");
            CurrencyIconSprite.SetIconFromCollectibleType(mission.currency);
            if (mission.reward <= 0)
            {
                RaceRewardAmt.text = string.Empty;
            }
        }
        // The result is only logged; the intro is not delayed by it.
        bool showHorsePopup = CheckForPremiumHorseFound();
        Logger.Debug(showHorsePopup.ToString());
        float showIntroDelay = 0;
        StartCoroutine(ScreenManager.Instance.CustomTransitionUpFromBottom(RaceIntroContainer, showIntroDelay));
        // With a delay of 0, the lane badge starts 0.5 s after the panel transition begins.
        Invoke("DelayedStartPosShow", showIntroDelay + .5f);
    }

    // Returns true if we should pause intro for premium horse info
    private bool CheckForPremiumHorseFound()
    {
        // Cleared first so a race with no premium rival leaves it null rather than holding a horse
        // from an earlier race.
        PremiumHorseManager.Instance.LastHorseControllerSeen = null;
        bool isPremium = false;
        if (UserDataManager.Instance._activeMission.type == "training")
        {
            //dont show it for training races...
            Logger.Debug("DON'T SHOW THE FOUND HORSE, IT'S A TRAINING RACE");
            return false;
        }

        // Scans all six lanes; if several rival horses are premium, the panel,
        // LastHorseControllerSeen and the fake horse end up holding the last one.
        for (int i = 0; i < 6; i++)
        {
            HorseController h = HorseManager.Instance.HorseControllers[i];
            if (h != null && h.IS_USER_HORSE == false && h.MyPremiumHorse != null)
            {
                isPremium = true;
                AudioManager.instance.PlayPopupOpen();
                TextureLabel.text = iLoc.T(h.MyPremiumHorse.id);
                TextureSprite.spriteName = h.MyPremiumHorse.id;
                // The panel starts 1000 units to the left and tweens to x = 0 in 0.3 s. The medal
                // stays hidden until that slide completes, then the crown sound plays and the
                // medal pops in.
                PremiumContainer.transform.SetLocalPosX(-1000);
                PremiumContainer.gameObject.SetActive(true);
                MedalContainer.SetActive(false);
         
                //do the horse animation stuffs. 
                PremiumContainer.DOLocalMoveX(0, .3f).OnComplete(() =>
                {
                    AudioManager.instance.PlayCrownSound(1);
                    MedalContainer.SetActive(true);
                    UIUtils.PunchScale(MedalContainer);
                });
                
                //spawn in the fake horse so it can run in for the intro
                if (_generatedFakePremiumHorse != null)
                {
                    Destroy(_generatedFakePremiumHorse);
                }
                _generatedFakePremiumHorse = Instantiate(FakePremiumHorsePrefab);
                _generatedFakePremiumHorse.GetComponent<PremiumHorseCutscene>().SetData(h, true);

                //info
                string numUnlocked = PremiumHorseManager.Instance.GetListOfUnlockedHorseTextureNames().Count + "/" + PremiumHorseManager.Instance.GetNumberOfPremiumHorseTextures();
                HorseBreedingInfoLabel.text = iLoc.T((LocalizationKey)"numHorsesUnlocked", new iLocHash("number", numUnlocked.ToString()));
                PremiumHorseRarity rarity = PremiumHorseManager.Instance.GetRarityFromPremiumHorse(h.MyPremiumHorse);
                HorseRarityLabel.text = iLoc.T(rarity.ToString());
                HorseMedalSprite.color = PremiumHorseManager.Instance.GetColorFromRarity(rarity);

                //set the lastHorseConroller so we can record a seen event. . 
                PremiumHorseManager.Instance.LastHorseControllerSeen = h;

            }
        }
        return isPremium;
    }

    /// <summary>
    /// The silk reward is hidden by default. It shows only for championship missions when the
    /// viewed region's current event is its last one, with that region's country flag.
    /// </summary>
    private void UpdateChampionsModeFlagsAndSilks()
    {
        SilkUnlock.SetActive(false);
        if (UserDataManager.Instance._activeMission.type == "championship")
        {
            MapHeader.SetFlag(RegionDataManager.Instance.CUR_VIEWING_REGION);
            if (RegionDataManager.Instance.IsLastEvent("championship", RegionDataManager.Instance.CUR_VIEWING_REGION))
            {
                SilkUnlock.SetActive(true);
                SilkUnlockFlag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_VIEWING_REGION));
                SilkUnlockLabel.text = iLoc.T((LocalizationKey)"REWARD") + ": " + iLoc.T((LocalizationKey)"JOCKEY SILK");
            }
        }
    }

    private void DelayedStartPosShow()
    {
        // Moves the container down 150 units, shows it, then after 0.5 s tweens it back up 150
        // units over 0.5 s. The tween target is read after the shift, so a container at y = 20
        // drops to -130 and returns to 20.
        if (gameObject != null && StartPosContainer != null)
        {
            for (int i = 0; i < 6; i++)
            {
                HorseController h = HorseManager.Instance.HorseControllers[i];
                // The label takes the lane of the user's horse; it keeps its prefab text if no
                // user horse is found.
                if (h != null && h.IS_USER_HORSE)
                {
                    StartPosText.text = h.laneNumber.ToString();
                }
            }
            StartPosContainer.localPosition = new Vector3(StartPosContainer.localPosition.x, StartPosContainer.localPosition.y - 150, StartPosContainer.localPosition.z); ;
            StartPosContainer.gameObject.SetActive(true);
            StartPosContainer.DOLocalMoveY(StartPosContainer.localPosition.y + 150, .5f).SetDelay(.5f);
        }
    }

    /// <summary>
    /// The 0.3 s Invoke lets the button punch animation play before the countdown state is set.
    /// </summary>
    private void OnStartRaceClicked()
    {
        if(_allowInput)
        {
            _allowInput = false;
            AudioManager.instance.PlayButtonSound();
            UIUtils.PunchScale(StartRaceButton);
            Invoke("StartRace", .3f);
        }
    }

    private void StartRace()
    {
        //Gross.
        if (this != null)
        {
            if (_generatedFakePremiumHorse != null)
            {
                Destroy(_generatedFakePremiumHorse);
            }
            InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.Countdown);
        }
    }
}
