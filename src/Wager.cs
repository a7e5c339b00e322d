/// <summary>
/// A stake on an online stakes race: the cash bet, the cash a win pays and the horseshoes the
/// bet costs on top.
/// </summary>
public class Wager
{
	public uint BetAmount { get; private set; }
	public uint WinAmount { get; private set; }
	public int PremiumCost { get; private set; }

	public Wager(uint bet, uint win, int premiumCost)
	{
		BetAmount = bet;
		WinAmount = win;
		PremiumCost = premiumCost;
	}
}
