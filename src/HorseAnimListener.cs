using UnityEngine;

/// <summary>
/// Sits on a horse's model and reports its animation cycle: a run loop each time the gallop comes round,
/// a whip complete when the whip clip has played through. Clip lengths are set here, since the clips
/// carry none.
/// </summary>
public abstract class HorseAnimListener : MonoBehaviour
{
	public float GallopLength = 0.6f;
	public float WhipLength = 0.8f;

	private Animation _animation;
	private float _lastGallopTime;
	private bool _whipDone;

	protected abstract void RaiseRunLoop();
	protected abstract void RaiseWhipComplete();

	void Awake()
	{
		_animation = GetComponent<Animation>();
	}

	void Update()
	{
		// A clip's time only runs while it plays and starts again from 0 when it is played anew.
		float gallopTime = _animation["gallop"].time;
		if (gallopTime < _lastGallopTime)
		{
			_lastGallopTime = 0f;
		}
		if (Mathf.Floor(gallopTime / GallopLength) > Mathf.Floor(_lastGallopTime / GallopLength))
		{
			RaiseRunLoop();
		}
		_lastGallopTime = gallopTime;

		float whipTime = _animation["gallop_whip"].time;
		if (whipTime < WhipLength)
		{
			_whipDone = false;
		}
		else if (!_whipDone)
		{
			_whipDone = true;
			RaiseWhipComplete();
		}
	}
}
