/// <summary>
/// The countries whose championships the tiers hold, one per tier in tier order.
/// </summary>
public enum CountryEnum
{
	USA,
	Canada,
	England,
	Ireland,
	France,
	Germany,
	Dubai,
	HongKong,
	Japan,
	Australia
}
