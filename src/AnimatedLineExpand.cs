using UnityEngine;
using DG.Tweening;

/// <summary>
/// A divider line that grows out to its full width each time it is shown.
/// </summary>
public class AnimatedLineExpand : MonoBehaviour
{
	Vector3 _scale;

	void Awake()
	{
		_scale = transform.localScale;
	}

	void OnEnable()
	{
		transform.localScale = new Vector3(0f, _scale.y, _scale.z);
		transform.DOScaleX(_scale.x, 0.3f);
	}
}
