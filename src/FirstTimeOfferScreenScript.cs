/// <summary>
/// The first-time offer (the starter bundle, shown in the store screen) lasts this many seconds of
/// play time.
/// </summary>
public static class FirstTimeOfferScreenScript
{
	public const double FIRSTTIME_OFFER_DURATION = TTConstants.SECONDS_PER_DAY;
}
