using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: loads Helpers.SCENE_TO_LOAD behind it and raises OnLoadComplete once the
/// scene is in.
/// </summary>
public class LoadingScreenScript : MonoBehaviour
{
	public delegate void LoadCompleteHandler();
	public static event LoadCompleteHandler OnLoadComplete;

	IEnumerator Start()
	{
		yield return SceneManager.LoadSceneAsync(Helpers.instance.SCENE_TO_LOAD);
		if (OnLoadComplete != null)
		{
			OnLoadComplete();
		}
	}
}
