using System;

/// <summary>
/// Connects the player to Facebook, then runs the callback whether or not the login succeeded.
/// There is no Facebook sign-in service here, so the login never succeeds.
/// </summary>
public static class FacebookConnector
{
	public static void ConnectWithConfirmation(Action onComplete)
	{
		ConnectWithoutConfirmation(onComplete);
	}

	public static void ConnectWithoutConfirmation(Action onComplete)
	{
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
