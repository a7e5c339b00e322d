/// <summary>
/// Shared numeric constants; SECONDS_PER_DAY is 24 × 60 × 60.
/// </summary>
public static class TTConstants
{
	public const int SECONDS_PER_DAY = 86400;
}
