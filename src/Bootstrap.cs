using UnityEngine;
using DG.Tweening;
using PhotoFinish.Storage;

/// <summary>
/// The boot scene's start-up: reads the game data into the managers, starts the save on the
/// player's Cognito dataset and, once the first sync has read it, shows the UI, which opens the
/// first screen. The splash stays until the intro fades it out or the main scene replaces it.
/// </summary>
public class Bootstrap : MonoBehaviour
{
	public StaticGameData StaticData;
	public FontManagerConfig FontConfig;
	public GameObject UIRoot;
	public UIWidget SplashScreen;

	private static Bootstrap _instance;
	private static bool _isReady;

	void Awake()
	{
		_instance = this;
		_isReady = false;

		GameData.Initialize(StaticData);
		TextAssetCache.Initialize();
		PepperShaker.Initialize();
		FontManager.Initialize(FontConfig);
		FontManager.Instance.CheckForLocalizedTextFieldSwap();
		UpgradeManager.Initialize(GameData.GetUpgradeData());
		RegionDataManager.Initialize(GameData.GetMissionData());
		HorseTypeManager.Initialize();
		HorseTextureManager.Initialize(GameData.GetHorseTexturesData());
		UserHorseManager.Initialize();
	}

	void Start()
	{
		PersistentData.Initialize(AWSManager.Instance.SyncManager);
		PersistentData.RegisterRecordWriter(UserDataManager.Instance);
		PersistentData.RegisterRecordWriter(UserHorseManager.Instance);
		PersistentData.RegisterRecordWriter(RegionDataManager.Instance);
		PersistentData.RegisterRecordWriter(UpgradeManager.Instance);
		PersistentData.RegisterRecordWriter(FoalTrainingManager.Instance);
		PersistentData.OnSynchronize += OnFirstSync;
		PersistentData.Synchronize();
		TTDynamicData.LoadDynamicDataFromWeb();
	}

	void OnDestroy()
	{
		PersistentData.OnSynchronize -= OnFirstSync;
	}

	private void OnFirstSync()
	{
		PersistentData.OnSynchronize -= OnFirstSync;
		_isReady = true;
		UIRoot.SetActive(true);
	}

	public static bool IsReady()
	{
		return _isReady;
	}

	public static void FadeOutSplashScreen()
	{
		if (_instance != null)
		{
			UIWidget splash = _instance.SplashScreen;
			DOTween.To(() => splash.alpha, x => splash.alpha = x, 0f, 0.5f).OnComplete(() => splash.gameObject.SetActive(false));
		}
	}
}
