/*
 * Entry screen offering Facebook or guest login; both end in ExitIntroScreen, which sends the
 * player to age select, horse appearance or the main menu.
 */
using UnityEngine;

public class IntroScreenScript : MonoBehaviour
{
	private bool _canExit = false;
		
	private void Start()
	{
		Bootstrap.FadeOutSplashScreen();
		HUDScript.Instance.DisableBackButton();
		ScreenManager.Instance.SetBackgroundVisibility(true, BackgroundManager.Backgrounds.NORMAL);
	}
	
	private void Update()
	{
		if(Bootstrap.IsReady() && !_canExit)
		{
			_canExit = true;
		}
	}
	
	public void OnFacebookSelect()
	{
		AudioManager.instance.PlayButtonSound();
		
		// ExitIntroScreen is passed as the callback, so routing happens after the connection
		// attempt.
		FacebookConnector.ConnectWithoutConfirmation(ExitIntroScreen);
	}
	
	public void OnGuestLogin()
	{
		AudioManager.instance.PlayButtonSound();
		
		ExitIntroScreen();
	}
	
	private void ExitIntroScreen()
	{
		User user = UserDataManager.Instance.userData;
		// Users aged 12 or under go back to age select on every exit, even after isNewUser has
		// been cleared.
		if(user.isNewUser || user.age <= 12) // New Player
		{
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_AGESELECT, ScreenTweens.NONE);
		}
		else if(user.ftuePhaseIndex == 0)
		{
			// Older than 12, first phase -> Horse appearance
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_HORSEAPPEARANCE, ScreenTweens.NONE);
		}
		else 
		{
			// Older than 12 - > Main Menu
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_MAINMENU, ScreenTweens.NONE);
		}
		
		UserDataManager.Instance.userData.isNewUser = false;
	}
}
