/*
 * Animates one large coin icon that pops up, drifts sideways, drops off screen and then destroys
 * itself. Start records the local spawn position and hides the object at zero scale. Each Animate
 * call picks a sprite, restarts from that spawn point with random offsets, and chains DOTween
 * callbacks Fall, Finish and DestroyDoober.
 */
using DG.Tweening;
using UnityEngine;

public class DooberLarge : MonoBehaviour
{
	private UISprite _dooberImage;
	private Vector3 _spawnPosition;
	private float _height;

	private void Awake()
	{
		_dooberImage = GetComponent<UISprite>();
	}

	private void Start()
	{
		_spawnPosition = transform.localPosition;
		
		Reset();
	}
	
	private void Reset()
	{
		gameObject.transform.localScale = Vector3.zero;
		gameObject.transform.localEulerAngles = Vector3.zero;
	}
	
	public void Animate(CurrencyRewardIcon.RewardType type = CurrencyRewardIcon.RewardType.HORSEBUCKS)
	{
		if (type == CurrencyRewardIcon.RewardType.BUNDLE)
		{
			int flip = 1;
			
			// Integer Random.Range excludes its max, so this is a 50/50 pick between 0 and 1: a
			// bundle shows cash or gold at random.
			if (Random.Range(0, 2) == 1)
			{
				flip = -1;
			}
			
			if (flip == 1)
			{
				_dooberImage.spriteName = "Cash01";
			}
			else
			{
				_dooberImage.spriteName = "Gold01";
			}
		}
		else if (type == CurrencyRewardIcon.RewardType.HORSEBUCKS)
		{
			_dooberImage.spriteName = "Cash01";
		}
		else
		{
			_dooberImage.spriteName = "Gold01";
		}
			
		
		transform.gameObject.SetActive(true);
		
		int leftRightFlip = 1;
		
		if (Random.Range(0, 2) == 1)
		{
			leftRightFlip = -1;
		}
		
		float rotation = Random.Range(20, 80);
		
		_height = Random.Range(100, 400);
		
		float width = Random.Range(100, 400);
		
		transform.localPosition = _spawnPosition;
		
		float delay = Random.Range(0.0f, 0.75f);
		
		transform.DOScale(Vector3.one, 0.25f).SetDelay(delay);
		transform.DOLocalMoveX(transform.localPosition.x + (width * leftRightFlip), 1.5f).SetDelay(delay);
		transform.DOLocalRotate(new Vector3(0, 0, rotation * -leftRightFlip), 1.5f);
		transform.DOLocalMoveY(transform.localPosition.y + _height, 0.5f).SetDelay(delay).OnComplete(Fall).SetEase(Ease.OutSine);
	}
	
	private void Fall()
	{
		// Drops below the peak by twice the rise plus half the NGUI screen height; with height 200
		// and screen height 1000, a peak y of 250 ends at 250 - 400 - 500 = -650.
		transform.DOLocalMoveY(transform.localPosition.y - (_height * 2) - (ScreenManager.Instance.GetNGUIScreenSize().y * 0.5f), 1f)
			.SetEase(Ease.InSine)
			.OnComplete(Finish);
	}
	
	private void Finish()
	{
		transform.DOScale(Vector3.zero, 0.25f)
			.SetEase(Ease.InOutElastic)
			.OnComplete(DestroyDoober);
	}
	
	private void DestroyDoober()
	{
		Destroy(gameObject);
	}

	private void Update()
	{
	
	}
}
