using UnityEngine;
using DG.Tweening;

/// <summary>
/// One shot of the pre-race camera sequence: the camera glides by Movement over Duration seconds, then
/// switches off and reports the move complete.
/// </summary>
public class CameraMover : MonoBehaviour
{
	public delegate void CameraMoveHandler(CameraMover mover);
	public static CameraMoveHandler OnCameraMoveComplete;

	public Vector3 Movement;
	public float Duration = 4f;

	private Vector3 _startPos;
	private Tweener _tween;

	void Awake()
	{
		_startPos = transform.localPosition;
	}

	/// <summary>
	/// Moves the shot sideways so it starts at world x.
	/// </summary>
	public void OverrideXPos(float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		_startPos = transform.localPosition;
	}

	public void StartMoving()
	{
		transform.localPosition = _startPos;
		_tween = transform.DOLocalMove(_startPos + Movement, Duration).SetEase(Ease.Linear).OnComplete(OnMoveComplete);
	}

	void OnMoveComplete()
	{
		gameObject.SetActive(false);
		if (OnCameraMoveComplete != null)
		{
			OnCameraMoveComplete(this);
		}
	}

	public void StopAndKill()
	{
		if (_tween != null)
		{
			_tween.Kill();
		}
		gameObject.SetActive(false);
	}
}
