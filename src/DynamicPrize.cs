/// <summary>
/// One slot of the prize wheel as the dynamic data gives it: {"type": "Cash", "amount": 500,
/// "weight": 10, "sprite": ""}. The weight sets how often a spin lands on it; the sprite is shown
/// for prizes other than cash and horseshoes.
/// </summary>
public class DynamicPrize
{
	public CollectibleType type;
	public int amount;
	public int weight;
	public string sprite;

	public CollectibleReward AttachedReward
	{
		get { return new CollectibleReward { Item = new Collectible { ItemType = type, SpriteName = sprite }, Amount = amount }; }
	}
}
