/*
 * Holds a horse's shop data, with rarity, unlock cost and both prices required when read from
 * JSON, and picks which of its two prices counts as the primary one.
 */
using PhotoFinish;

public class PremiumHorse
{
    [Newtonsoft.Json.JsonProperty(Required=Newtonsoft.Json.Required.Always)]
    public int		rarity;
	[Newtonsoft.Json.JsonProperty(Required=Newtonsoft.Json.Required.Always)]
	public int		unlockCost;
	[Newtonsoft.Json.JsonProperty(Required=Newtonsoft.Json.Required.Always)]
	public int 		costCash;
	[Newtonsoft.Json.JsonProperty(Required=Newtonsoft.Json.Required.Always)]
	public int 		costPremium;
	
	[Newtonsoft.Json.JsonProperty(Required=Newtonsoft.Json.Required.Default)]
	public string 	description;

	// used w/o json
	public string	id;
	public bool		isUnlocked;
	public string	tradeSku;

	public float pctOff;

	public PremiumHorse()
	{ }

	/// <summary>
	/// Cash wins whenever costCash is above zero, otherwise premium; e.g. costCash 0 and
	/// costPremium 50 give "premium" here and 50 from PrimaryCurrencyAmount.
	/// </summary>
	public string PrimaryCurrency
	{
		get
		{
			string curSymbol = "premium";
			
			if (costCash > 0)
				curSymbol = "cash";
			
			return curSymbol;
		}
	}

	public int PrimaryCurrencyAmount
	{
		get
		{
			int amt = costPremium;
			if (costCash > 0)
				amt = costCash;
			
			return amt;
		}
	}
}
