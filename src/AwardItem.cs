/// <summary>
/// Golden tack items, kept in the user's lists by their ToString names.
/// </summary>
public enum AwardItem
{
	GOLDEN_WHIP,
	GOLDEN_SADDLE,
	GOLDEN_REINS
}
