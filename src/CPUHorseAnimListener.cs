/// <summary>
/// The animation listener on a CPU horse's model.
/// </summary>
public class CPUHorseAnimListener : HorseAnimListener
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
