/*
 * Runs the game's UI screen flow. It keeps one full screen at a time under a ScreenParent
 * transform, swaps screens with slide tweens, opens popups and offer screens over them, and sizes
 * a render texture that shows the engine view. Awake creates that texture and starts InitUI, which
 * finds the three parent transforms by tag, adds the HUD and picks the first screen from the user
 * data. Every screen change passes through InitializeNewScreen, UnloadThenLoad,
 * UnloadCurrentScreen, LoadScreen and OnScreenLoadComplete, and these steps share _curScreen,
 * _lastScreen and _isTransitionActive. Screen objects are named after their screen so later steps
 * can find them with GameObject.Find, and static events tell other code when screens move in, move
 * out or change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TTWebServices;
using TTWebServices.Awards;

public class ScreenManager : MonoBehaviour {

  /// <summary>
  /// Set in Awake by the first manager. A second manager only logs an error and leaves this
  /// pointing at the first, though it still runs the rest of its own Awake.
  /// </summary>
  public static ScreenManager Instance;
  public delegate void ScreenTransitionInHandler(string screenName);
  /// <summary>
  /// The transition events carry the screen's name. OnScreenTransitionOut fires as the old screen
  /// starts to leave, and OnScreenTransitionIn fires once the new screen has finished its tween.
  /// </summary>
  public static event ScreenTransitionInHandler OnScreenTransitionIn;
  public delegate void ScreenTransitionOutHandler(string screenName);
  public static event ScreenTransitionOutHandler OnScreenTransitionOut;
  public delegate void ScreenResolutionHandler(RenderTexture rt);
  public static event ScreenResolutionHandler OnScreenResChanged;
  public delegate void ScreenChangeHandler();
  public static event ScreenChangeHandler OnScreensChanged;
  public delegate void BackPressHandler();
  public static event BackPressHandler OnBackPressed;
  /// <summary>
  /// Each Raise method checks for subscribers first, so raising an event that nobody listens to
  /// does nothing instead of throwing.
  /// </summary>
  public static void RaiseScreenTransitionIn(string screenName) {
    if (OnScreenTransitionIn != null) { OnScreenTransitionIn(screenName); }
  }
  public static void RaiseScreenTransitionOut(string screenName) {
    if (OnScreenTransitionOut != null) { OnScreenTransitionOut(screenName); }
  }
  public static void RaiseScreenResolutionChanged(RenderTexture rt) {
    if (OnScreenResChanged != null) { OnScreenResChanged(rt); }
  }
  /// <summary>
  /// Raised when the HUD is added, when a screen starts loading, when it finishes tweening in and
  /// at the end of InitUI, so listeners can get several calls for one change.
  /// </summary>
  public static void RaiseScreenChange() {
    if (OnScreensChanged != null) { OnScreensChanged(); }
  }
  public static void RaiseBackPressed() {
    if (OnBackPressed != null) { OnBackPressed(); }
  }

  public bool IsPopupActive { get; set; }
  public BackgroundManager BACKGROUND;
  public UITexture GameRenderTexture;
  /// <summary>
  /// Owned here: CreateEngineRenderTexture destroys the previous texture before making a new one,
  /// and GameRenderTexture displays whichever texture is current.
  /// </summary>
  private RenderTexture _engineRenderTexture;
  /// <summary>
  /// Both parents are found by tag in InitUI and stay null until it succeeds. Screens go under
  /// ScreenParent; the IAP screens, the offer screens and immediate popups go under
  /// ScreenParentImmediate.
  /// </summary>
  private Transform ScreenParent;
  private Transform ScreenParentImmediate;
  public Transform ScreenParentPopup;
  /// <summary>
  /// Names of the shown screen and of the screen GoBack returns to; empty means none. _curScreen is
  /// cleared while the old screen unloads and set again when the new prefab is instantiated.
  /// </summary>
  private string _curScreen = string.Empty;
  private string _lastScreen = string.Empty;
  private bool _isRatingContainerShown = false;
  /// <summary>
  /// True from the start of UnloadThenLoad until OnScreenLoadComplete, and GoBack is ignored while
  /// it is set.
  /// </summary>
  private bool _isTransitionActive = false;
  /// <summary>
  /// The screen left under an additive screen. It is destroyed on the next unload, after which
  /// Unity's null comparison treats it as null.
  /// </summary>
  private GameObject _screenUnderneath;

  [Header("Atlas Reference")]
  public UIAtlas Atlas01;
  public UIAtlas UIHorseTextures;


  /// <summary>
  /// When false, InitUI chooses the first screen from the user's progress instead of opening the
  /// main menu directly.
  /// </summary>
  public bool MAINMENU_AUTOLOAD = true;
  /// <summary>
  /// Seconds for full screen slides. The fast pair is used for the IAP and offer screens and for
  /// the CustomTransition helpers.
  /// </summary>
  public float TRANSITION_IN_TIME = 0.75f;
  public float TRANSITION_OUT_TIME = 0.5f;

  public float FAST_TRANSITION_IN_TIME = 0.45f;
  public float FAST_TRANSITION_OUT_TIME = 0.25f;


  void Awake() {
    if (Instance != null) { 
      Logger.Error("Can't have two screen managers brochacho"); 
    } else {
      Instance = this;
    }

    // Width over height of the device. For example, 2436 by 1125 gives about 2.17, so the UIRoot
    // gets the 1280 manual width, while 1136 by 640 gives 1.775 and keeps the default.
    float ratio = (float)Screen.width / (float)Screen.height;
    if (ratio >= 2f) {
      // phone is too long so use a dif res than the standard 1136
      GetComponent<UIRoot>().manualWidth = 1280;
    }

    // Subscribed here and removed in OnDestroy, because the event is static and would otherwise
    // keep calling into a destroyed manager.
    LoadingScreenScript.OnLoadComplete += HandleOnLoadComplete;

    CreateEngineRenderTexture();
    StartCoroutine(InitUI());
  }

	void Start () {

	}

  /// <summary>
  /// Scales the NGUI screen size by 0.75, or by debugMod when it is positive, and floors each side.
  /// For a 2048 by 1536 screen with activeHeight 768 the size is 1024 by 768, so the texture is 768
  /// by 576 with a 24-bit depth buffer. Only a debug call announces the new texture through
  /// OnScreenResChanged.
  /// </summary>
  public void CreateEngineRenderTexture(float debugMod=-1f, bool isDebug=false) {
    // The old texture is released first, so repeated calls don't leave render textures allocated.
    Destroy(_engineRenderTexture);
    _engineRenderTexture = null;
    float w = GetNGUIScreenSize().x; 
    float h = GetNGUIScreenSize().y;

    float mod = 1f;

    mod = 0.75f;

    if (debugMod > 0) {
      mod = debugMod;
    }

    w *= mod;
    h *= mod;

    int final_w = Mathf.FloorToInt(w);
    int final_h = Mathf.FloorToInt(h);

    _engineRenderTexture = new RenderTexture(final_w, final_h, 24);
    GameRenderTexture.mainTexture = _engineRenderTexture;


    if (isDebug) {
      RaiseScreenResolutionChanged(_engineRenderTexture);
    }
  }

  public RenderTexture GetEngineTexture() {
    return _engineRenderTexture;
  }

  public void HideEngineTexture() {
    GameRenderTexture.gameObject.SetActive(false);
  }

  public void ShowEngineTexture() {
    GameRenderTexture.gameObject.SetActive(true);
  }

  /// <summary>
  /// Stretches only the x axis of the engine view; for example, 1.2 widens it by a fifth while the
  /// height stays the same.
  /// </summary>
  public void SetEngineXScale(float scale = 1f) {
    GameRenderTexture.transform.localScale = new Vector3(scale, 1f, 1f);
  }

  public void SetBackgroundVisibility(bool visible = true, BackgroundManager.Backgrounds bg = BackgroundManager.Backgrounds.NORMAL) {
    BACKGROUND.SetBackgroundVisibility(visible, bg);
  }


  /// <summary>
  /// An empty name makes the current screen the back target, so a later GoBack asks for the screen
  /// already shown. InitializeNewScreen ignores that request, yet GoBack still hides the foal popup
  /// and raises OnBackPressed.
  /// </summary>
  public void ResetLastScreen(string screenName="") {
    if (screenName != string.Empty) {
      _lastScreen = screenName;
    } else {
      _lastScreen = _curScreen;
    }
  }


  public string GetLastScreenName() {
    return _lastScreen;
  }

  void OnDestroy() {
    LoadingScreenScript.OnLoadComplete -= HandleOnLoadComplete;
  }


  /// <summary>
  /// Starting a coroutine lets the loading screen's event return at once while the forced screen
  /// waits.
  /// </summary>
  void HandleOnLoadComplete() {
    StartCoroutine(DelayedUnload());
  }



  /// <summary>
  /// Waits 0.5 seconds, then every frame until the effects bank reports it is loaded, then 0.1
  /// seconds more before opening any screen requested through FORCE_SCREEN_LOAD. The request is
  /// cleared so it opens only once.
  /// </summary>
  IEnumerator DelayedUnload() {
    yield return new WaitForSeconds(0.5f);

    // wait until effects bank has been loaded first
    if (EnvironmentEffectsManager.Instance != null) {
      while (!EnvironmentEffectsManager.Instance.IsLoadingComplete) {
        yield return new WaitForEndOfFrame();
      }
    }

    yield return new WaitForSeconds(0.1f);

    if (Helpers.instance.FORCE_SCREEN_LOAD != string.Empty) {
      InitializeNewScreen(Helpers.instance.FORCE_SCREEN_LOAD);
      Helpers.instance.FORCE_SCREEN_LOAD = string.Empty;
    }
  }


  /// <summary>
  /// Looks for the ScreenParent tag up to 25 times, 0.1 seconds apart, so the scene has about 2.5
  /// seconds to provide it; if it never appears, no HUD or screen is created. The other two tags
  /// are assumed to be present once ScreenParent is found.
  /// </summary>
  IEnumerator InitUI() {
    bool isReady = false;
    int attempts = 0;
    User user = UserDataManager.Instance.userData;
    while (!isReady && attempts < 25) {
      GameObject parent = GameObject.FindGameObjectWithTag("ScreenParent");
      if (parent != null) {
        ScreenParent = parent.transform;
        ScreenParentImmediate = GameObject.FindGameObjectWithTag("ScreenParentImmediate").transform;
        ScreenParentPopup = GameObject.FindGameObjectWithTag("ScreenParentPopup").transform;
        isReady = true;
        // Destroy takes effect at the end of the frame, so indexing by childCount while destroying
        // still visits each existing child. The HUD is added after this loop, so it survives.
        for (int c = 0; c < ScreenParent.childCount; c++) {
          GameObject toDestroy = ScreenParent.GetChild(c).gameObject;
          Destroy(toDestroy);
        }

        InitializeHUD();

        // A forced screen takes priority over every other start, with the main menu set as the
        // back target so that leaving it has somewhere to go.
        if (Helpers.instance != null && Helpers.instance.FORCE_SCREEN_LOAD != string.Empty) {
          ResetLastScreen(Screens.SCREEN_MAINMENU);
          InitializeNewScreen(Helpers.instance.FORCE_SCREEN_LOAD, "TWEEN_NONE");
          Helpers.instance.FORCE_SCREEN_LOAD = string.Empty;
          TTCameraFade.DoFadeIn(2f);
        } else if (MAINMENU_AUTOLOAD) {
          InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);
          TTCameraFade.DoFadeIn(2f);
        } else {
          TTCameraFade.DoFadeIn(2f);
          TTSceneManager.instance.LoadMainScene();
          // The checks run in order and the first match wins: a new user, then a Facebook-linked
          // user who is logged out, then age 12 or under, then phase 0 of the first-time flow,
          // then free spins. For example, a user aged 10 with ftuePhaseIndex 0 gets the age select
          // screen, not horse appearance.
          if (user.isNewUser) {
            TTNativeUtils.Instance.CancelAllLocalNotifications();
            InitializeNewScreen(Screens.SCREEN_INTRO);
          } else if (!string.IsNullOrEmpty(user.facebookId) && !FacebookManager.Instance.IsLoggedIn()) {
            InitializeNewScreen(Screens.SCREEN_INTRO);
          } else if (user.age <= 12) {
            InitializeNewScreen(Screens.SCREEN_AGESELECT);
          } else if (user.ftuePhaseIndex == 0) {
            InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE);
          } else if (user.freeSpins > 0) {
            // inject wheelspin pop up here
            TTCameraFade.DoFadeIn(2f);
            // The wheel spin opens as a full screen, not a popup; see ShowWheelSpinPopup.
            ShowWheelSpinPopup();
          } else {
            TTCameraFade.DoFadeIn(2f);
            InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);
          }
        }

        // Raised once the parents are found, whichever branch ran, even though the chosen screen
        // is still loading in its coroutine.
        RaiseScreenChange();
      } else {
        attempts++;
        yield return new WaitForSeconds(0.1f);
      }
    }
  }


  /// <summary>
  /// A request for the screen already showing is ignored, so the back button and the transition
  /// only run on a real change. An additive screen opens over the current one, which stays
  /// underneath with its back button until the additive screen is unloaded.
  /// </summary>
  public void InitializeNewScreen(string screenName, string tweenType="TWEEN_NONE", bool useDefaultTransitionOut = true, Hashtable screenParams=null, bool isAdditive=false) {
    // The back button is enabled only for non-additive changes; an additive screen leaves the
    // HUD's button as it was.
    if (screenName != _curScreen) {
      if (HUDScript.Instance != null && !isAdditive) {
        HUDScript.Instance.EnableBackButton();
      }
      StartCoroutine(UnloadThenLoad(screenName, tweenType, useDefaultTransitionOut, screenParams, isAdditive));
    }
  }


  /// <summary>
  /// Ignored while a transition is running, so repeated back presses cannot start overlapping
  /// unloads and loads, and when no screen came before.
  /// </summary>
  public void GoBack(bool wasHardware=false) {
    // UnloadCurrentScreen stores the screen being left as _lastScreen, so going back from B to A
    // makes B the back target, and repeated back presses switch between the two screens.
    if (!_isTransitionActive && _lastScreen != string.Empty) {
      FoalManager.Instance.HideFoalPoppit();
      InitializeNewScreen(_lastScreen);

      RaiseBackPressed();
    }
  }


  /// <summary>
  /// The transition flag is raised here and lowered only when the new screen finishes tweening in.
  /// The old screen is unloaded before the new one is instantiated; under an additive one it stays.
  /// </summary>
  IEnumerator UnloadThenLoad(string screenToLoad, string tweenType = "", bool useDefaultTransitionOut = true, Hashtable screenParams = null, bool isAdditive = false) {
    // Set before unloading so that GoBack is blocked for the whole swap. LoadScreen sets it again,
    // and only the Invoke after the tween clears it.
    _isTransitionActive = true;

    // load the previous screen off stage
    if (isAdditive) {
      // The current screen is looked up by its object name, which LoadScreen set to the screen
      // name. It is left in place and remembered so that a later unload can remove it.
      _screenUnderneath = GameObject.Find(_curScreen);
    } else {
      // The new screen is instantiated after the old one has started its exit, not after it is
      // destroyed, because the unload yields only 0.1 seconds while the tween runs on.
      yield return StartCoroutine(UnloadCurrentScreen(useDefaultTransitionOut));
    }

    // load the new screen
    LoadScreen(screenToLoad, tweenType, screenParams);

  }


  IEnumerator UnloadCurrentScreen(bool useDefaultTransitionOut = true) {

    // With no current screen, as on the first load, nothing is unloaded and no whoosh plays.
    if (_curScreen != string.Empty) {

      if (AudioManager.instance != null) {
        AudioManager.instance.PlayWhooshSound();
      }


      // The screen being left becomes the back target before _curScreen is cleared, and listeners
      // receive the transition out with that name.
      _lastScreen = _curScreen;
      RaiseScreenTransitionOut(_lastScreen);
      _curScreen = string.Empty;

      GameObject oldScreenObj = GameObject.Find(_lastScreen);
      // Leaving an additive screen also destroys the screen kept under it, so both disappear
      // together.
      if (_screenUnderneath != null) {
        Destroy(_screenUnderneath);
      }

      // Turns off the old screen's root UIWidget before the tween moves it.
      DisableAnchorOnGameObject(oldScreenObj);

      if (useDefaultTransitionOut && oldScreenObj != null) {
        // The loading screen fades its panel alpha from its current value to 0 over 1.5 seconds
        // and is destroyed when the fade ends; without a UIPanel it is destroyed at once.
        if (oldScreenObj.name == "LoadingScreen") {
          UIPanel loadScreenPanel = oldScreenObj.GetComponent<UIPanel>();
          if (loadScreenPanel != null) {
            DOTween.To(() => { return loadScreenPanel.alpha; }, x => loadScreenPanel.alpha = x, 0, 1.5f).SetEase(Ease.InQuad).OnComplete(() => OnUnloadComplete(oldScreenObj));
          } else {
            OnUnloadComplete(oldScreenObj);
          }

          yield return new WaitForSeconds(0.1f);
        } else {
          // Other screens slide to world x -5 over TRANSITION_OUT_TIME, 0.5 seconds by default,
          // and are destroyed on completion. The new screen starts loading after only 0.1 seconds,
          // so both are visible together.
          oldScreenObj.transform.DOMoveX(-5, TRANSITION_OUT_TIME).OnComplete(() => OnUnloadComplete(oldScreenObj));

          yield return new WaitForSeconds(0.1f);
        }
      } else {
        // Without the default exit, or when no object carries the old name, the screen is dropped
        // at once; OnUnloadComplete just destroys whatever it is given.
        OnUnloadComplete(oldScreenObj);
      }
    }
  }


  void OnUnloadComplete(GameObject obj) {
    Destroy(obj);
  }

  public void CloseAnyPopups() {
    // Only popups found in the scene as TTPopupBase components are closed, and each one's
    // ClosePopup decides how it goes away.
    TTPopupBase[] popUps = FindObjectsOfType<TTPopupBase>();

    if (popUps != null && popUps.Length > 0) {
      for (int pItr = 0; pItr < popUps.Length; ++pItr) {
        popUps[pItr].ClosePopup();
      }
    }
  }

  void LoadScreen(string screenToLoad, string tweenType = "", Hashtable screenParams=null) {
    Logger.Info("Loading screen: " + screenToLoad, "cyan");
    // Repeated loads of the same name are skipped. The name is stored before instantiation, so
    // InitializeNewScreen already sees it as current.
    if (_curScreen != screenToLoad) {

      _curScreen = screenToLoad;
      // Prefabs are loaded from "Prefabs/" plus the screen name, so each screen name must match a
      // prefab in that folder.
      GameObject screenObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + screenToLoad));
      if (screenObj != null) {
        TTScreenBase screenInstance = screenObj.GetComponent<TTScreenBase>();
        if (screenInstance != null) {
          // Init gets the parameters before the object is parented and positioned; for example, it
          // gets the Hashtable from ShowHorseBreedingScreen.
          screenInstance.Init(screenParams);
        }

        // The object name must equal the screen name, because UnloadCurrentScreen and additive
        // loads find the screen with GameObject.Find on it.
        screenObj.name = screenToLoad;
        screenObj.transform.parent = ScreenParent;
        screenObj.transform.localScale = Vector3.one;
        screenObj.transform.position = Vector3.zero;

        // The start offset sets the slide direction: TWEEN_DOWN starts 3 units above and moves
        // down to the origin, and TWEEN_RIGHT starts 5 units left and moves right. Any other tween
        // type starts at the origin, so the move below does nothing visible.
        if (tweenType == ScreenTweens.TWEEN_DOWN) {
          screenObj.transform.position = new Vector3(0, 3, 0);
        } else if (tweenType == ScreenTweens.TWEEN_UP) {         
          screenObj.transform.position = new Vector3(0, -3, 0);
        } else if (tweenType == ScreenTweens.TWEEN_RIGHT) {
          screenObj.transform.position = new Vector3(-5, 0, 0);
        } else if (tweenType == ScreenTweens.TWEEN_LEFT) {
          screenObj.transform.position = new Vector3(5, 0, 0);
        }

        if (AudioManager.instance != null) {
          AudioManager.instance.PlayWhooshSound();
        }

        screenObj.transform.DOMove(Vector3.zero, TRANSITION_IN_TIME);
        _isTransitionActive = true;

        RaiseScreenChange();
        // OnScreenLoadComplete runs by name after TRANSITION_IN_TIME, timed to the tween's length
        // rather than hooked to its completion. Only then does the flag clear and
        // OnScreenTransitionIn fire.
        Invoke("OnScreenLoadComplete", TRANSITION_IN_TIME);
      }
    }
  }

  void OnScreenLoadComplete() {
    _isTransitionActive = false;
    RaiseScreenTransitionIn(_curScreen);
    RaiseScreenChange();
  }

  /// <summary>
  /// The HUD is a child of ScreenParent but is never made _curScreen, so screen unloads never
  /// remove it; InitUI adds it after clearing the parent.
  /// </summary>
  void InitializeHUD() {
    GameObject hudObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + Screens.HUD));
    hudObj.name = Screens.HUD;
    hudObj.transform.parent = ScreenParent;
    hudObj.transform.localScale = Vector3.one;
    hudObj.transform.position = Vector3.zero;

    RaiseScreenChange();
  }

  void DisableAnchorOnGameObject(GameObject go) {
    if (go != null) {
      UIWidget widget = go.GetComponent<UIWidget>();
      if (widget != null) {
        widget.enabled = false;
      }
    }
  }

  /// <summary>
  /// isImmediate places the popup under ScreenParentImmediate instead of the popup parent. Without
  /// cancelOnBackKey, Escape leaves the popup open; its buttons still close it.
  /// </summary>
  public void CreatePopup(LocalizedString title, LocalizedString body, bool allowClose, PopupButton button1, PopupButton videoBtn=null, Action onPopupOpen=null, bool isImmediate=false, Action helpBtnFunc=null, bool cancelOnBackKey=true) {
    // Each popup method below follows the same steps: instantiate "Prefabs/" plus the prefab name,
    // parent it, reset its scale and position, activate it, hand its arguments to the prefab's
    // script and play the open sound. Most of them also hide the foal popup.
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/Popup"));

    // Immediate popups use the same parent as the IAP and offer screens instead of
    // ScreenParentPopup.
    Transform parentTransform = isImmediate ? ScreenParentImmediate : ScreenParentPopup;
    popupObj.transform.parent = parentTransform;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupScript popupScript = popupObj.GetComponent<PopupScript>();
    popupScript.InitializeNewPopup(title, body, allowClose, button1, videoBtn, onPopupOpen);
    // Closing by back key needs both flags; for example, allowClose true with cancelOnBackKey
    // false gives AllowClosing false.
    popupScript.AllowClosing = allowClose && cancelOnBackKey;

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateMiniPopup(LocalizedString body, PopupButton button1, Action onClose = null) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupMini"));
    popupObj.transform.SetParent(ScreenParentPopup);
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupMiniScript popup_mini_script = popupObj.GetComponent<PopupMiniScript>();
    popup_mini_script.InitializeNewPopup(body, button1, onClose);

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateRewardPopup(int cashAmount, int premiumAmount, LocalizationKey reason, Action onCloseCallback=null) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/RewardPopup"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    RewardPopupScript rewardPopup = popupObj.GetComponent<RewardPopupScript>();
    rewardPopup.InitializeNewPopup(cashAmount, premiumAmount, reason, onCloseCallback);

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateLeaderboardResultsRewardPopup(int cashAmount, int premiumAmount, List<Award> awardList, Action onCloseCallback=null) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/RewardPopup"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    RewardPopupScript rewardPopup = popupObj.GetComponent<RewardPopupScript>();
    // Uses the same RewardPopup prefab as CreateRewardPopup, with an empty reason; the award rows
    // come from the LeaderboardResultRows component on the same object.
    rewardPopup.InitializeNewPopup(cashAmount, premiumAmount, string.Empty, onCloseCallback);

    LeaderboardResultRows leaderboardResultRows = popupObj.GetComponent<LeaderboardResultRows>();
    leaderboardResultRows.SetData(awardList);

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateUserPopup(LeaderboardRow.UserMetadata userMetaData, bool allowClose,
                              PopupButton button1, Action onPopupOpen = null, bool isBlocked = false) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/UserPopup"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    UserPopup userPopup = popupObj.GetComponent<UserPopup>();
    userPopup.InitializeNewPopup(userMetaData, allowClose, button1, onPopupOpen, isBlocked);
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateMOTDPopup(LocalizationKey title, LocalizationKey body, PopupButton button1) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupMOTD"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupMOTDScript popupMOTDScript = popupObj.GetComponent<PopupMOTDScript>();
    popupMOTDScript.InitializeNewPopup(title, body, button1);
    AudioManager.instance.PlayPopupOpen();

    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateFTUEPopup(LocalizedString title, LocalizedString body, PopupButton button1,bool allowClose=false, bool showFbConnect = false) {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupFTUE"));

    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupFTUEScript popupFTUEScript = popupObj.GetComponent<PopupFTUEScript>();
    popupFTUEScript.InitializeNewPopup( title, body, button1, allowClose, showFbConnect);

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateFTUEPopup(LocalizationKey title, LocalizationKey body, PopupButton button1,
                              bool allowClose=false, bool showFbConnect = false) {
    // The key overloads translate with iLoc.T and forward to the LocalizedString version, so all
    // three build the popup the same way.
    CreateFTUEPopup(iLoc.T(title), iLoc.T(body), button1, allowClose, showFbConnect);
  }

  public void CreateFTUEPopup(LocalizationKey title, LocalizedString body, PopupButton button1, 
                              bool allowClose=false, bool showFbConnect = false) {
    CreateFTUEPopup(iLoc.T(title), body, button1, allowClose, showFbConnect);
  }



  public void CreateMysteryBoxPopup(MysteryBox box) {
    GameObject mysteryBoxPopupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupMysteryBox"));
    mysteryBoxPopupObj.transform.parent = ScreenParentPopup;
    mysteryBoxPopupObj.transform.localScale = Vector3.one;
    mysteryBoxPopupObj.transform.position = Vector3.zero;
    mysteryBoxPopupObj.SetActive(true);
    PopupMysteryBoxScript popupMysteryBoxScript = mysteryBoxPopupObj.GetComponent<PopupMysteryBoxScript>();
    popupMysteryBoxScript.Initialize(box);
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void ShowOfferCodePopup() {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupOfferCode"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateMysteryBoxSpeedupPopup() {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/MysteryBoxSpeedupPopup"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void CreateOnlineStakesInsurancePopup(int betAmount, Action onAdWatchSuccess, Action onClose) {
    GameObject popupObj = (GameObject)Instantiate(
      RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupOnlineStakesInsurance"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupOnlineStakesInsurance popup = popupObj.GetComponent<PopupOnlineStakesInsurance>();
    popup.InitializeNewPopup(betAmount, onAdWatchSuccess, onClose);
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void ShowDailyBonusPopup() {
    // The daily bonus and unlocked item popups are not given any data here, and these two leave
    // the foal popup as it is.
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/DailyBonusScreen"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    popupObj.transform.DOScale(1, 0.5f);

    AudioManager.instance.PlayPopupOpen();
  }


  public void ShowUnlockedItemPopup() {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupItemUnlocked"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    popupObj.transform.DOScale(1, 0.5f);

    AudioManager.instance.PlayPopupOpen();
  }

  public void ShowWheelSpinPopup() {
    // This is a full screen change: it replaces the current screen, sliding up, and passes false
    // so the old screen is destroyed at once instead of sliding out.
    ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_WHEELSPIN, ScreenTweens.TWEEN_UP, false);
  }

  public void ShowInterstitialPopup() {
    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/PopupInterstitial"));
    popupObj.transform.parent = ScreenParentPopup;
    popupObj.transform.localScale = Vector3.one;
    popupObj.transform.position = Vector3.zero;
    popupObj.SetActive(true);
    PopupInterstitialScript popupInter = popupObj.GetComponent<PopupInterstitialScript>();
    popupInter.InitializeNewPopup();
    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void ShowBuyCashScreen() {
    // Each of these four methods only picks the store tag, and ShowIap does the work.
    ShowIapScreen(TTStoreItemTag.cash);
  }

  public void ShowFirstTimeOfferScreen() {
    ShowIapScreen(TTStoreItemTag.starter_bundle);
  }

  public void ShowBuyPremiumScreen() {
    ShowIapScreen(TTStoreItemTag.premium);
  }

  public void ShowTimedSpecialOfferScreen() {
    ShowIapScreen(TTStoreItemTag.limited_bundle);
  }

  public void ShowIapScreen(TTStoreItemTag filter) {
    StartCoroutine(ShowIap(filter));
  }

  /// <summary>
  /// Tries three times, 0.1 seconds apart, in case the store items are not loaded yet. If the tag
  /// still has no items, nothing opens and no error is logged.
  /// </summary>
  IEnumerator ShowIap(TTStoreItemTag filter) {
    int numAttempts = 0;
    while (numAttempts < 3) {
      List<TTStoreItem> storeItems = TTStoreItemManager.Instance.GetTTStoreItemsByTag(filter);
      if (storeItems != null && storeItems.Count > 0) {

        string screenName = Screens.SCREEN_IAP;

        // only show one
        if (ScreenParentImmediate.FindChild(screenName) != null) {
          yield break;
        }

        GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + screenName));
        popupObj.name = screenName;
        popupObj.transform.SetParent(ScreenParentImmediate);
        popupObj.transform.localScale = Vector3.one;
        popupObj.SetActive(true);
        // Starts 3 units below and slides up over FAST_TRANSITION_IN_TIME, 0.45 seconds by
        // default.
        popupObj.transform.position = new Vector3(0, -3, 0);
        popupObj.transform.DOMove(Vector3.zero, FAST_TRANSITION_IN_TIME);

        var iap = popupObj.GetComponent<IAPScreenScript>();
        iap.Initialize(filter);

        AudioManager.instance.PlayPopupOpen();
        FoalManager.Instance.HideFoalPoppit();
        yield break;
      } else {
        yield return new WaitForSeconds(0.1f);
        ++numAttempts;
      }
    }
  }

  public void ShowFreeHorseshoesScreen() {
    // No existing copy is checked for here, so each call adds another one under
    // ScreenParentImmediate, and no open sound plays.
    string screenName = "FreeHorseshoesScreen";

    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + screenName));
    popupObj.name = screenName;
    popupObj.transform.SetParent(ScreenParentImmediate);
    popupObj.transform.localScale = Vector3.one;
    popupObj.SetActive(true);
    popupObj.transform.position = new Vector3(0, -3, 0);
    popupObj.transform.DOMove(Vector3.zero, FAST_TRANSITION_IN_TIME);
  }

  public void ShowTargetedOfferScreen() {
    // Whatever item the store manager returns as targeted is shown; a null result means
    // InitTargetedOfferScreen opens nothing.
    TTStoreItem targetedItem = TTStoreItemManager.Instance.GetTargetedTTStoreItem();
    InitTargetedOfferScreen(targetedItem);
  }

  public void ShowLiveEventOverviewPopup() {
    // Only one overview may exist at a time, and it is found by the name given below.
    if (ScreenParentImmediate.FindChild(Screens.SCREEN_LIVE_EVENT_OVERVIEW) != null) {
      // already active
      return;
    }

    GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + Screens.SCREEN_LIVE_EVENT_OVERVIEW));
    popupObj.name = Screens.SCREEN_LIVE_EVENT_OVERVIEW;

    popupObj.transform.SetParent(ScreenParentImmediate);
    popupObj.transform.localScale = Vector3.one;
    popupObj.SetActive(true);
    popupObj.transform.position = new Vector3(0, -3, 0);
    popupObj.transform.DOMove(Vector3.zero, FAST_TRANSITION_IN_TIME);

    AudioManager.instance.PlayPopupOpen();
    FoalManager.Instance.HideFoalPoppit();
  }

  public void ShowTargetedEnergyOfferScreen() {
    TTStoreItem targetedItem = TTStoreItemManager.Instance
        .GetFirstStoreItemByTag(TTStoreItemTag.energy_bundle);
    InitTargetedOfferScreen(targetedItem);
  }

  void InitTargetedOfferScreen(TTStoreItem targetedItem) {
    // Either an offer screen that is already open or a null item means nothing is created.
    if (ScreenParentImmediate.FindChild(Screens.SCREEN_TARGETEDOFFER) != null) {
      // already active
      return;
    }
    if (targetedItem != null) {
      GameObject popupObj = (GameObject)Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/" + Screens.SCREEN_TARGETEDOFFER));
      TargetedOfferScreenScript iap = popupObj.GetComponent<TargetedOfferScreenScript>();
      if (iap != null) {
        // The current region is written to the user's data as the latest offer tier before the
        // item is set, and only when the prefab has its script.
        UserDataManager.Instance.userData.latestTargetedOfferTier = RegionDataManager.Instance.CUR_REGION;
        iap.SetStoreItem(targetedItem);
        popupObj.name = Screens.SCREEN_TARGETEDOFFER;
        popupObj.transform.SetParent(ScreenParentImmediate);
        popupObj.transform.localScale = Vector3.one;
        popupObj.SetActive(true);
        popupObj.transform.position = new Vector3(0, -3, 0);
        popupObj.transform.DOMove(Vector3.zero, FAST_TRANSITION_IN_TIME);
        AudioManager.instance.PlayPopupOpen();
        FoalManager.Instance.HideFoalPoppit();
      } else {
        // A prefab without the script is removed right away and the error logged, so no half-built
        // offer stays in the scene.
        Destroy(popupObj);
        Logger.Error("Tried and failed to create targeted offer, cleaning up...");
      }
    }
  }

  public void ShowHorseBreedingScreen(bool isRaceSeasonHorseSelect=false) {
    // The flag travels as key "isRaceSeasonHorseSelect" in the Hashtable that LoadScreen hands to
    // the screen's Init. The old screen is destroyed at once, and the new one enters from the
    // right, moving left.
    Hashtable hash = new Hashtable();
    hash.Add("isRaceSeasonHorseSelect", isRaceSeasonHorseSelect);
    InitializeNewScreen(Screens.SCREEN_HORSEBREEDING, ScreenTweens.TWEEN_LEFT, false, hash);
  }

  // *** USE THESE WHEN IT HAS A DISPOSETWEEN ATTACHED
  public void CustomTransitionItemDown(GameObject obj) {
    // Down and Up move local y by 768 from where the object is, while Right and Left set local x
    // to 1136 or -1136 outright. Each runs for FAST_TRANSITION_OUT_TIME, 0.25 seconds by default,
    // with snapping, then hides the object and puts it back where it started. For example, an item
    // at local (100, 50) going left ends at (-1136, 50), then is hidden and returned to (100, 50).
    if (obj != null) {
      // The position is stored before the tween starts, so the completion handler can restore it.
      Hashtable table = GetOnCompleteHash(obj);
      obj.transform.DOLocalMoveY(obj.transform.localPosition.y - 768, FAST_TRANSITION_OUT_TIME, true).OnComplete(() => ReturnToOriginalPos(table));
    }
  }

  public void CustomTransitionItemRight(GameObject obj) {
    if (obj != null) {
      Hashtable table = GetOnCompleteHash(obj);
      obj.transform.DOLocalMoveX(1136, FAST_TRANSITION_OUT_TIME, true).OnComplete(() => ReturnToOriginalPos(table));
    }
  }

  public void CustomTransitionItemLeft(GameObject obj) {
    if (obj != null) {
      Hashtable table = GetOnCompleteHash(obj);
      obj.transform.DOLocalMoveX(-1136, FAST_TRANSITION_OUT_TIME, true).OnComplete(() => ReturnToOriginalPos(table));
    }
  }

  public void CustomTransitionItemUp(GameObject obj) {
    if (obj != null) {
      Hashtable table = GetOnCompleteHash(obj);
      obj.transform.DOLocalMoveY(obj.transform.localPosition.y + 768, FAST_TRANSITION_OUT_TIME, true).OnComplete(() => ReturnToOriginalPos(table));
    }
  }

  /// <summary>
  /// Packs the object and its local position under "obj" and "pos" for ReturnToOriginalPos, which
  /// reads the same two keys.
  /// </summary>
  Hashtable GetOnCompleteHash(GameObject obj) {
    Hashtable table = new Hashtable();
    Vector3 curPos = obj.transform.localPosition;
    table.Add("pos", curPos);
    table.Add("obj", obj);
    return table;
  }

  void ReturnToOriginalPos(object obj) {
    Hashtable table = obj as Hashtable;
    GameObject hashObj = table["obj"] as GameObject;
    Vector3 hashPos = (Vector3)table["pos"];

    // The object is hidden before its position is restored, so it never shows at its old spot
    // after sliding out, and a later show can start from there.
    hashObj.SetActive(false);
    hashObj.transform.localPosition = hashPos;
  }



  // *** USE THESE WHEN IT DOESNT HAVE A DISPOSETWEEN ATTACHED !!!
  public IEnumerator CustomTransitionUpFromBottom(GameObject obj, float initialDelay, Action onComplete=null) {
    // Waits initialDelay seconds, shows the object 200 units below its spot (1136 to the side for
    // the horizontal versions) and tweens it back with snapping over FAST_TRANSITION_IN_TIME. The
    // caller must run it with StartCoroutine. onComplete fires after that same time from
    // DelayedCallback, not from the tween.
    yield return new WaitForSeconds(initialDelay);
    obj.SetActive(true);
    Vector3 origPos = obj.transform.localPosition;
    obj.transform.localPosition = new Vector3(origPos.x, origPos.y - 200, origPos.z);
    obj.transform.DOLocalMove(origPos, FAST_TRANSITION_IN_TIME, true);

    if (onComplete != null) {
      StartCoroutine(DelayedCallback(FAST_TRANSITION_IN_TIME, onComplete));
    }
  }

  public IEnumerator CustomTransitionDownFromTop(GameObject obj, float initialDelay, Action onComplete=null) {
    yield return new WaitForSeconds(initialDelay);
    obj.SetActive(true);
    Vector3 origPos = obj.transform.localPosition;
    obj.transform.localPosition = new Vector3(origPos.x, origPos.y + 200, origPos.z);
    obj.transform.DOLocalMove(origPos, FAST_TRANSITION_IN_TIME, true);

    if (onComplete != null) {
      StartCoroutine(DelayedCallback(FAST_TRANSITION_IN_TIME, onComplete));
    }
  }

  public IEnumerator CustomTransitionRightFromLeft(GameObject obj, float initialDelay, Action onComplete=null) {
    yield return new WaitForSeconds(initialDelay);
    obj.SetActive(true);
    Vector3 origPos = obj.transform.localPosition;
    obj.transform.localPosition = new Vector3(origPos.x - 1136, origPos.y, origPos.z);
    obj.transform.DOLocalMove(origPos, FAST_TRANSITION_IN_TIME, true);

    if (onComplete != null) {
      StartCoroutine(DelayedCallback(FAST_TRANSITION_IN_TIME, onComplete));
    }
  }

  public IEnumerator CustomTransitionLeftFromRight(GameObject obj, float initialDelay, Action onComplete=null) {
    yield return new WaitForSeconds(initialDelay);
    obj.SetActive(true);
    Vector3 origPos = obj.transform.localPosition;
    obj.transform.localPosition = new Vector3(origPos.x + 1136, origPos.y, origPos.z);
    obj.transform.DOLocalMove(origPos, FAST_TRANSITION_IN_TIME, true);

    if (onComplete != null) {
      StartCoroutine(DelayedCallback(FAST_TRANSITION_IN_TIME, onComplete));
    }
  }

  /// <summary>
  /// A plain timer: the callback runs whether or not the animated object still exists.
  /// </summary>
  IEnumerator DelayedCallback(float transitionTime, Action callback) {
    yield return new WaitForSeconds(transitionTime);
    callback();
  }

  public void AnimateText(UILabel textField, uint fromVal, uint toVal, float countTime = 1f, float delay = 0f) {
    // Shows toVal at once with thousands separators, with no counting.
    textField.text = toVal.ToString("#,#");
  }
  public void AnimateText(UILabel textField, int fromVal, int toVal, float countTime = 1f, float delay =0f) {
    StartCoroutine(AnimateTextField(textField, fromVal, toVal, countTime, delay));
  }

  IEnumerator AnimateTextField(UILabel textField, int fromVal, int toVal, float countTime, float delay) {
    yield return new WaitForSeconds(delay);
    // The coroutine can resume after its delay when the manager or label is gone; Unity's ==
    // treats destroyed objects as null, so these checks stop the update in that case.
    if (this != null && textField != null && textField.gameObject != null) {
      textField.transform.localScale = Vector3.one;
      textField.gameObject.PunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f);
      float curVal = 0;
      curVal = fromVal;
      // Mathf.Lerp clamps its third argument to 0..1, and here that argument is the seconds since
      // start, so when the values differ the count reaches toVal after one second. For 100 to 300,
      // the label reads 200 at half a second, and the loop ends once 300 is reached.
      float startTime = Time.time;
      if (curVal == toVal) {
        if (this != null && textField != null && textField.gameObject != null) {
          textField.text = curVal.ToString("#,#");
        }
      } else if (curVal < toVal) {
        while (curVal < toVal) {
          curVal = Mathf.Lerp(fromVal, toVal, Time.time - startTime);
          if (this != null && textField != null && textField.gameObject != null) {
            textField.text = curVal.ToString("#,#");
          }
          yield return new WaitForEndOfFrame();
        }
      } else if (curVal > toVal) {
        while (curVal > toVal) {
          curVal = Mathf.Lerp(fromVal, toVal, Time.time - startTime);
          if (this != null && textField != null && textField.gameObject != null) {
            textField.text = curVal.ToString("#,#");
          }
          yield return new WaitForEndOfFrame();
        }
      }

      // The "#,#" format prints nothing for zero, so a count that ends at or below zero is set to
      // show "0".
      if (curVal <= 0 && this != null && textField != null && textField.gameObject != null) {
        textField.text = "0";
      }
    }
  }

  /// <summary>
  /// Converts the device resolution to NGUI units by multiplying by the UIRoot's active height over
  /// the pixel height, rounding each side up. With activeHeight 768 on a 2048 by 1536 screen the
  /// ratio is 0.5, giving 1024 by 768.
  /// </summary>
  public Vector2 GetNGUIScreenSize() {
    Vector2 size;
    UIRoot root = gameObject.GetComponent<UIRoot>();
    float ratio = (float)root.activeHeight / Screen.height;
    size.x = (float)Math.Ceiling(Screen.width * ratio);
    size.y = (float)Math.Ceiling(Screen.height * ratio);
    return size;
  }
}
