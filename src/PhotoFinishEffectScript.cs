using UnityEngine;
using DG.Tweening;

/// <summary>
/// The flash of the finish camera: a white overlay that snaps on with the shutter sound and fades out.
/// </summary>
public class PhotoFinishEffectScript : MonoBehaviour
{
	public UIWidget Flash;

	public void DoEffect()
	{
		AudioManager.instance.PlayPhotoFinishSound();
		Flash.gameObject.SetActive(true);
		Flash.alpha = 1f;
		DOTween.To(() => Flash.alpha, a => Flash.alpha = a, 0f, 0.6f).OnComplete(() => Flash.gameObject.SetActive(false));
	}
}
