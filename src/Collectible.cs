/// <summary>
/// A kind of prize: a currency with its sprite, or a premium horse skin.
/// </summary>
public class Collectible
{
	public CollectibleType ItemType;
	public string SpriteName;
	public PremiumHorse HorseSkin;
}
