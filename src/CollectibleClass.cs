/// <summary>
/// Prize classes, ordered from Basic (0) up to Legendary (4).
/// </summary>
public enum CollectibleClass
{
	Basic,
	Silver,
	Gold,
	Platinum,
	Legendary
}
