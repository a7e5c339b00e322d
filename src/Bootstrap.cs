using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using PhotoFinish.Storage;

/// <summary>
/// The boot scene's start-up: reads the game data into the managers, starts the save on the
/// player's Cognito dataset and, once the first sync has read it, loads the main scene and shows
/// the UI with it, so the first screen finds the barn. The splash goes with the boot scene.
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
		DontDestroyOnLoad(UIRoot);
		SceneManager.sceneLoaded += OnMainSceneLoaded;
		TTSceneManager.instance.LoadMainScene();
	}

	private void OnMainSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		SceneManager.sceneLoaded -= OnMainSceneLoaded;
		UIRoot.SetActive(true);
	}

	public static bool IsReady()
	{
		return _isReady;
	}

	public static void FadeOutSplashScreen()
	{
		if (_instance != null && _instance.SplashScreen != null)
		{
			UIWidget splash = _instance.SplashScreen;
			DOTween.To(() => splash.alpha, x => splash.alpha = x, 0f, 0.5f).OnComplete(() => splash.gameObject.SetActive(false));
		}
	}
}
