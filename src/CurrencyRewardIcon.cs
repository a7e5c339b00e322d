/*
 * Picks a currency icon sprite name from the reward type and amount and assigns it to the UISprite
 * that Awake caches from the same object; SetRewardIcon does nothing if no sprite was found.
 */
using UnityEngine;

public class CurrencyRewardIcon : MonoBehaviour
{
	public enum RewardType{
		HORSEBUCKS,
		HORSESHOES,
		BUNDLE
	}

	private UISprite _image;

	private void Awake ()
	{
		_image = GetComponent<UISprite>();
	}

	/// <param name="rewardType">Reward type.</param>
	/// <param name="amount">Amount.</param>
	public void SetRewardIcon(RewardType rewardType, int amount)
	{
		if(_image == null){
			return;
		}

		string spriteName = "Cash01";
		//set cash icon sprite
		if(rewardType == RewardType.HORSEBUCKS){
			spriteName = "Cash";
			// Thresholds are strict greater-than, so exactly 500000 gives "Cash05" and exactly
			// 5000 gives "Cash01"; zero or negative amounts also fall to "01".
			if(amount > 500000)
				spriteName += "06";
			else if(amount > 250000)
				spriteName += "05";
			else if(amount > 100000)
				spriteName += "04";
			else if(amount > 10000)
				spriteName += "03";
			else if(amount > 5000)
				spriteName += "02";
			else
				spriteName += "01";

		}
		//set horseshoe icon sprite
		if(rewardType == RewardType.HORSESHOES){
			spriteName = "Gold";
			// Same six-step ladder scaled down by a thousand: an amount of 11 gives "Gold03".
			if(amount > 500)
				spriteName += "06";
			else if(amount > 250)
				spriteName += "05";
			else if(amount > 100)
				spriteName += "04";
			else if(amount > 10)
				spriteName += "03";
			else if(amount > 5)
				spriteName += "02";
			else
				spriteName += "01";
		}

		if(rewardType == RewardType.BUNDLE)
			spriteName = "GoldAndCash01";

		_image.spriteName = spriteName;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
