/// <summary>
/// Seven rarity levels, numbered 0 for VERY_COMMON through 6 for EPIC.
/// </summary>
public enum PremiumHorseRarity
{
	VERY_COMMON,
	COMMON,
	UNCOMMON,
	SPECIAL,
	RARE,
	VERY_RARE,
	EPIC
}
