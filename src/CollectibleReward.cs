/// <summary>
/// A prize as granted: Amount of Item, either a currency or a horse skin.
/// </summary>
public class CollectibleReward
{
	public Collectible Item;
	public int Amount;
}
