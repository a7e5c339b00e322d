/*
 * Shows a single currency, energy or token icon that plays the "DooberDecrease" animation from a
 * given world position. Start and Reset park the Animator on the clip's first frame with speed
 * zero, and DecreaseDoober swaps the sprite, moves the object and restarts the clip at normal
 * speed, so one object can be reused for successive rewards.
 */
using UnityEngine;

public class Doober : MonoBehaviour
{
	public enum DooberType
	{
		CASH,
		GOLD,
		ENERGY,
		TOKEN
	}

	public UISprite DooberImage;

	private Vector3 _startPosition;
	private Vector3 _endPosition;
	private Animator _animator;
	private DooberType _type;
	private string _dooberDecreaseAnimation = "DooberDecrease";
	private string _energySprite = "energyicon2";
	private string _tokenSprite = "TokenIcon";

	private void Awake()
	{
	}

	public void Reset()
	{
		_animator = DooberImage.gameObject.GetComponent<Animator>();
		// Play on layer -1 at normalized time 0 rewinds the clip; speed zero then freezes it there
		// until DecreaseDoober sets speed back to 1.
		_animator.Play(_dooberDecreaseAnimation,-1, 0f);
		_animator.speed = 0f;
	}

	public void DecreaseDoober(DooberType dooberType, Vector3 startPosition)
	{
		// why is this sometimes null
		if (_animator == null)
		{
			_animator = DooberImage.gameObject.GetComponent<Animator>();
		}

		SetDooberImage(dooberType);
		transform.position = startPosition;

		_animator = DooberImage.gameObject.GetComponent<Animator>();
		_animator.Play(_dooberDecreaseAnimation, -1, 0f);
		_animator.speed = 1f;
	}

	private void SetDooberImage(DooberType dooberType)
	{
		// need to reset this as some doobers use colors
		DooberImage.color = Color.white;

		switch (dooberType)
		{
			case DooberType.CASH:
				DooberImage.spriteName = Helpers.IconCashSpriteName;
				break;
			case DooberType.GOLD:
				DooberImage.spriteName = Helpers.IconHorseshoesSpriteName;
				break;
			case DooberType.ENERGY:
				DooberImage.spriteName = _energySprite;
				break;
			case DooberType.TOKEN:
				DooberImage.spriteName = _tokenSprite;
				break;
		}

		// only the coin currency icons are not pixel perfect
		if (dooberType != DooberType.TOKEN)
		{
			// MakePixelPerfect resizes the widget to the sprite's source pixel size, so cash, gold
			// and energy icons take their atlas dimensions while the token keeps its widget size.
			DooberImage.MakePixelPerfect();
		}
	}

	private void Start()
	{
		_animator = DooberImage.gameObject.GetComponent<Animator>();
		_animator.speed = 0f;
	}

	private void Update()
	{
	
	}
}
