// Stand-in for NGUI's tweeners (UITweener, TweenScale, TweenColor): while enabled they move from `from` to `to`
// over `duration` in real time (NGUI ignores the time scale), once, looping or ping-ponging.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	protected float mFactor;
	protected float mDirection = 1f;

	void Update()
	{
		mFactor += (duration > 0f ? Time.unscaledDeltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDirection = -mDirection; }
		}
		else if (duration == 0f || mFactor > 1f || mFactor < 0f) {
			Sample(Mathf.Clamp01(mFactor));
			enabled = false;
			return;
		}
		Sample(mFactor);
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color value {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.black; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void Sample(float factor) { value = Color.Lerp(from, to, factor); }

	/// <summary>Fades the object's widget from its colour now to the given colour, once.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent<TweenColor>();
		if (comp == null) comp = go.AddComponent<TweenColor>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.from = comp.value;
		comp.to = color;
		comp.enabled = true;
		if (duration <= 0f) {
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}
}
