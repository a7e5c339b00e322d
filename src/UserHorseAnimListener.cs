using UnityEngine;

/// <summary>
/// Sits on the user's horse's model and reports its animation cycle: OnRunLoop each time the gallop comes round,
/// OnWhipComplete when the whip clip has played through. Clip lengths are set here, since the clips
/// carry none.
/// </summary>
public class UserHorseAnimListener : MonoBehaviour
{
	public delegate void AnimEventHandler();
	public static event AnimEventHandler OnRunLoop;
	public static event AnimEventHandler OnWhipComplete;

	public float GallopLength = 0.6f;
	public float WhipLength = 0.8f;

	private Animation _animation;
	private float _lastGallopTime;
	private bool _whipDone;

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
		if (Mathf.Floor(gallopTime / GallopLength) > Mathf.Floor(_lastGallopTime / GallopLength) && OnRunLoop != null)
		{
			OnRunLoop();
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
			if (OnWhipComplete != null)
			{
				OnWhipComplete();
			}
		}
	}
}
