/*
 * Plays the horse trade cutscene and then waits for a tap to return to the main menu. Input stays
 * locked, and the final text stays hidden, until the cutscene's OnComplete fires.
 */
using UnityEngine;
using RenmeTec;

public class HorseTradeCompleteScreen : MonoBehaviour
{
	public GameObject FinalTextContainer;	

	private bool _isInputLocked = true;
	
	private void Awake()
	{		
		_isInputLocked = true;
		FinalTextContainer.SetActive(false);
		
		GameObject cutscene = Instantiate(AssetLoader.Load<GameObject>("Prefabs/HorseTradeCutsceneContainer"));
		// Subscribes before Initialize, so a completion raised during initialization is still
		// caught; the handler unsubscribes itself.
		HorseTradeCutscene.OnComplete += OnSceneComplete;
		
		HorseTradeCutscene cutsceneScript = cutscene.GetComponent<HorseTradeCutscene>();
		cutsceneScript.Initialize(null);
	}
	
	private void OnSceneComplete(PremiumHorse horse)
	{
		HorseTradeCutscene.OnComplete -= OnSceneComplete;

		FinalTextContainer.SetActive(true);
		UIUtils.PunchScale(FinalTextContainer, Vector3.zero, 0.3f);
		
		_isInputLocked = false;
	}
	
	public void OnScreenTap()
	{
		if(!_isInputLocked)
		{
			InGameFlowManager.Instance.Finish(Screens.SCREEN_MAINMENU);
			ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
			HUDScript.Instance.SetAddButtonVisibility(true);
			HUDScript.Instance.DisableBackButton();
		}
	}
}
