/// <summary>
/// Bucks and HorseBucks are other names for Cash.
/// </summary>
public enum CollectibleType
{
	Cash,
	Premium,
	Seasonal,
	HorseSkin,
	Bucks = Cash,
	HorseBucks = Cash
}
