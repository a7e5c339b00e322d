/// <summary>
/// The animation listener on the user's horse's model.
/// </summary>
public class UserHorseAnimListener : HorseAnimListener
{
	public delegate void AnimEventHandler();
	public static event AnimEventHandler OnRunLoop;
	public static event AnimEventHandler OnWhipComplete;

	protected override void RaiseRunLoop()
	{
		if (OnRunLoop != null)
		{
			OnRunLoop();
		}
	}

	protected override void RaiseWhipComplete()
	{
		if (OnWhipComplete != null)
		{
			OnWhipComplete();
		}
	}
}
