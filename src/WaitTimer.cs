using DG.Tweening;
using UnityEngine;

/// <summary>
/// A small clock: the fill shows how much of a wait has passed, the hand turns while a wait runs
/// without a known length, and it pulses when the wait is over.
/// </summary>
public class WaitTimer : MonoBehaviour
{
	public UISprite Fill;
	public Transform Hand;

	public void PlayStaticTimer()
	{
		Fill.fillAmount = 1f;
		Hand.DOKill();
		Hand.DOLocalRotate(new Vector3(0f, 0f, -360f), 2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
	}

	public void UpdateFill(float amount)
	{
		Fill.fillAmount = amount;
	}

	public void PlayCompleteAnimation()
	{
		Hand.DOKill();
		Fill.fillAmount = 1f;
		gameObject.PunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f);
	}
}
