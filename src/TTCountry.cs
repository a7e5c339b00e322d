/// <summary>
/// The country each tier's championship belongs to, and its flag sprite (named by country code, as the
/// leaderboard flags are).
/// </summary>
public static class TTCountry
{
	private static readonly string[] FlagSprites = { "us", "ca", "gb", "ie", "fr", "de", "ae", "hk", "jp", "au" };

	public static CountryEnum GetCountryFromRegion(int region)
	{
		return (CountryEnum)(region - 1);
	}

	public static string GetSpriteNameFromCountry(CountryEnum country)
	{
		return FlagSprites[(int)country];
	}
}
