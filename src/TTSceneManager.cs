using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes.
/// </summary>
public class TTSceneManager : MonoBehaviour
{
	public static TTSceneManager instance;

	public const string MAIN_SCENE = "Main";

	void Awake()
	{
		instance = this;
	}

	public void LoadMainScene()
	{
		SceneManager.LoadScene(MAIN_SCENE);
	}
}
