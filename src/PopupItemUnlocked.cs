/*
 * Celebrates a trophy unlock for the active mission. A dedicated camera renders the three trophies
 * into a screen-sized texture shown in the UI, and a progress bar shows how many of three are
 * unlocked. Awake builds that texture, saves and zeroes the scene's ambient light, then runs
 * Initialize, which picks the trophy for mission 25, 50 or 75, spins the unlocked ones and flies
 * the newest one in before Shine scales up the god rays. Closing restores the ambient light,
 * finishes the game flow and closes the popup.
 */
using UnityEngine;
using DG.Tweening;

public class PopupItemUnlocked : TTPopupBase
{
	[Header("Popup Parts")]
	public GameObject Scrim;
	public GameObject PopupContainer;

	public UILabel TitleLabel;
	public UILabel SubtitleLabel;
	public UILabel ProgressLabel;
	public UISprite ProgressBacking;
	public UISprite ProgressFillSprite;

	[Header("3d objects")]
	public Rotator WhipTrophy;
	public Rotator SaddleTrophy;
	public Rotator ReinTrophy;
	public UITexture RenderTexHolder;
	public Camera RenderTexCamera;
	public GameObject GodRays;

	private RenderTexture _texture;
	private float _ambientIntensity;
	private Transform ActiveTrophyTransform = null;
	/// <summary>
	/// Full width of the progress bar; Awake replaces the 380 default with the backing sprite's
	/// width.
	/// </summary>
	private float _progressWidth = 380;
		
	// Use this for initialization
	void Awake()
	{
		PopupInit();

		Vector2 screenSize;

		if(ScreenManager.Instance != null)
		{
			screenSize = ScreenManager.Instance.GetNGUIScreenSize();
		}
		else
		{
			screenSize = new Vector2(Screen.width, Screen.height);
		}

		// Sized to the NGUI screen when a ScreenManager exists and to the raw screen otherwise,
		// with a 24-bit depth buffer; OnDestroy releases it.
		_texture = new RenderTexture((int)screenSize.x, (int)screenSize.y, 24);
		RenderTexCamera.targetTexture = _texture;
		RenderTexHolder.mainTexture = _texture;

		_progressWidth = ProgressBacking.width;
		_ambientIntensity = RenderSettings.ambientIntensity;
		// The saved intensity is restored in OnPopupHidden, so the scene stays without ambient
		// light for as long as the popup is open.
		RenderSettings.ambientIntensity = 0.0f;

		Initialize();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}

	private void Initialize()
	{
		Mission activeMission = UserDataManager.Instance._activeMission;

		// Defaults to the whip, so a missing mission or an index other than 25, 50 or 75 still
		// animates the whip trophy.
		ActiveTrophyTransform = WhipTrophy.transform;

		if(activeMission != null)
		{
			if(activeMission.idx == 75)
			{
				LoadTrophyFromPath(ReinTrophy.transform, "Trophy_Horse_Prefab");
				ActiveTrophyTransform = ReinTrophy.transform;
			}
			else if(activeMission.idx == 50)
			{
				LoadTrophyFromPath(SaddleTrophy.transform, "Trophy_Saddle_Prefab");
				ActiveTrophyTransform = SaddleTrophy.transform;
			}
			else if(activeMission.idx == 25)
			{
				LoadTrophyFromPath(WhipTrophy.transform, "Trophy_Whip_Prefab");
				ActiveTrophyTransform = WhipTrophy.transform;
			}
		}

		// All three trophies are first put on the Default layer and stopped; EnableTrophies then
		// moves only the unlocked ones to the Trophy layer and spins them.
		TTUtils.ChangeLayerOnGameObjectAndChildren(WhipTrophy.gameObject, "Default");
		TTUtils.ChangeLayerOnGameObjectAndChildren(SaddleTrophy.gameObject, "Default");
		TTUtils.ChangeLayerOnGameObjectAndChildren(ReinTrophy.gameObject, "Default");

		WhipTrophy.eulersPerSecond = Vector3.zero;
		SaddleTrophy.eulersPerSecond = Vector3.zero;
		ReinTrophy.eulersPerSecond = Vector3.zero;

		if(activeMission != null)
		{
			if(activeMission.idx == 75)
			{
				EnableTrophies(ReinTrophy, SaddleTrophy, WhipTrophy);
				// Fill width is the backing width times the fraction unlocked; with a 380 backing,
				// mission 50 gives floor(380 × 0.66) = 250 and mission 25 gives floor(380 × 0.33)
				// = 125.
				ProgressFillSprite.width = Mathf.FloorToInt(_progressWidth);
				TitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenReinsTitle");
				SubtitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenReinsSubtitle");
				ProgressLabel.text = "3/3 " + iLoc.T((LocalizationKey)"UNLOCKED");
			}
			else if(activeMission.idx == 50)
			{
				EnableTrophies(SaddleTrophy, WhipTrophy);
				ProgressFillSprite.width = Mathf.FloorToInt(_progressWidth * 0.66f);
				TitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenSaddleTitle");
				SubtitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenSaddleSubtitle");
				ProgressLabel.text = "2/3 " + iLoc.T((LocalizationKey)"UNLOCKED");
			}
			else if(activeMission.idx == 25)
			{
				EnableTrophies(WhipTrophy);
				ProgressFillSprite.width = Mathf.FloorToInt(_progressWidth * 0.33f);
				TitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenWhipTitle");
				SubtitleLabel.text = iLoc.T((LocalizationKey)"unlockedGoldenWhipSubtitle");
				ProgressLabel.text = "1/3 " + iLoc.T((LocalizationKey)"UNLOCKED");
			}
		}

		GodRays.transform.localScale = Vector3.zero;

		// Starts at z 1400 and tweens to -40, beyond its resting depth, and then Shine settles it.
		ActiveTrophyTransform.localPosition = new Vector3(ActiveTrophyTransform.localPosition.x, ActiveTrophyTransform.localPosition.y, 1400);
		ActiveTrophyTransform.DOLocalMoveZ(-40f, 0.66f).SetEase(Ease.OutSine).OnComplete(Shine);
	}

	private void Shine()
	{
		float zVal = 0;
		// The reins trophy rests at z 38 instead of 0.
		if(ActiveTrophyTransform == ReinTrophy.transform)
			zVal = 38;

		ActiveTrophyTransform.DOLocalMoveZ(zVal, 0.66f).SetEase(Ease.OutSine);
		GodRays.transform.DOScale(Vector3.one, 1f).SetDelay(0.33f).SetEase(Ease.OutSine);
	}

	private void EnableTrophies(params Rotator[] trophies)
	{
		foreach(Rotator trophy in trophies)
		{
			TTUtils.ChangeLayerOnGameObjectAndChildren(trophy.gameObject, "Trophy");
			trophy.eulersPerSecond = new Vector3(0, -75, 0);
		}
	}

	public void OnCloseClicked()
	{
		if(AudioManager.instance != null)
		{
			AudioManager.instance.PlayButtonSound();
		}
	
		PopupContainer.transform.DOScale(0.0f, 0.3f).SetEase(Ease.OutExpo).OnComplete(OnPopupHidden);
	}

	void OnPopupHidden()
	{
		// The ambient light is restored before the flow finishes and the popup closes.
		RenderSettings.ambientIntensity = _ambientIntensity;
		InGameFlowManager.Instance.Finish(string.Empty);
		ClosePopup();
	}

	void OnDestroy()
	{
		// The screen-sized texture made in Awake goes with the popup.
		Destroy(_texture);
	}

	void LoadTrophyFromPath(Transform parent, string path)
	{
		// Loads the named prefab from Prefabs/Trophies/, parents the copy under the given trophy
		// and then calls ResetToZero on it.
		GameObject trophy = GameObject.Instantiate(RenmeTec.AssetLoader.Load<GameObject>("Prefabs/Trophies/"+path)) as GameObject;
		trophy.transform.SetParent(parent);
		trophy.transform.ResetToZero();
	}
}
