using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: loads Helpers.SCENE_TO_LOAD behind it and raises OnLoadComplete once the
/// scene is in; the race scene's flow starts then, once its objects have started.
/// </summary>
public class LoadingScreenScript : MonoBehaviour
{
	public delegate void LoadCompleteHandler();
	public static event LoadCompleteHandler OnLoadComplete;

	IEnumerator Start()
	{
		yield return SceneManager.LoadSceneAsync(Helpers.instance.SCENE_TO_LOAD);
		if (InGameFlowManager.Instance != null)
		{
			InGameFlowManager.Instance.Initialize();
		}
		if (OnLoadComplete != null)
		{
			OnLoadComplete();
		}
	}
}
