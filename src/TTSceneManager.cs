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

	/// <summary>
	/// Does nothing while the main scene is the one loaded.
	/// </summary>
	public void LoadMainScene()
	{
		if (SceneManager.GetActiveScene().name != MAIN_SCENE)
		{
			SceneManager.LoadScene(MAIN_SCENE);
		}
	}
}
