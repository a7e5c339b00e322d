/*
 * Keeps the object's UISprite hidden until a screen transition-in event, then fades it from
 * transparent to its original color over 0.15 seconds; a transition-out hides it. The out handler
 * unsubscribes after its first run, the in handler too when ShowAutomatically is on, and OnDestroy
 * removes both.
 */
using UnityEngine;

public class HideDuringTransition : MonoBehaviour
{
	private UISprite _sprite;
	private Color _spriteColor;
	private Color _clearSpriteColor;
	public bool ShowImmediate = false;
	public bool ShowAutomatically = true;

	private void Awake()
	{
		ScreenManager.OnScreenTransitionIn += HandleOnScreenTransitionIn;
		ScreenManager.OnScreenTransitionOut += HandleOnScreenTransitionOut;
	}

	private void Start()
	{
		_sprite = gameObject.GetComponent<UISprite>();
		
		// ShowImmediate leaves the sprite visible from the start and makes the transition-in
		// handler skip the fade.
		if (_sprite != null && !ShowImmediate)
		{
			_sprite.enabled = false;
		}
	}

	private void HandleOnScreenTransitionOut(string screenName)
	{
		ScreenManager.OnScreenTransitionOut -= HandleOnScreenTransitionOut;

		if (_sprite != null && _sprite.enabled)
		{
			_sprite.enabled = false;
		}
	}

	private void HandleOnScreenTransitionIn(string screenName)
	{
		// Returning here keeps the subscription, so with ShowAutomatically off this runs on every
		// transition-in.
		if (!ShowAutomatically) return;

		ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;
		
		if (_sprite != null && !ShowImmediate)
		{
			if (!_sprite.enabled)
			{
				_sprite.enabled = true;
				_spriteColor = _sprite.color;
				_clearSpriteColor = new Color(_spriteColor.r, _spriteColor.g, _spriteColor.b, 0.0f);
				_sprite.color = _clearSpriteColor;
				FadeElementIn();
			}
		}
	}

	private void FadeElementIn()
    {
		TweenColor.Begin(gameObject, 0.15f, _spriteColor);
	}

	private void OnDestroy()
	{
		ScreenManager.OnScreenTransitionOut -= HandleOnScreenTransitionOut;
		ScreenManager.OnScreenTransitionIn -= HandleOnScreenTransitionIn;
	}
}
