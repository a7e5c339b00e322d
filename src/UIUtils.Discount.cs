public static partial class UIUtils
{
	/// <summary>
	/// How much more the currencies are worth at the runtime exchange rates than the item costs, in
	/// percent of its cost (in cents); 0 or less means no discount.
	/// </summary>
	public static int GetDiscountPct(int premium, int cash, int costUsd)
	{
		TTRuntimeVars vars = TTRuntime.Instance.Variables;
		float worthCents = (premium / vars.exchangeRateHorsehoesPerDollar + cash / vars.exchangeRateCashPerDollar) * 100f;
		return costUsd > 0 ? UnityEngine.Mathf.RoundToInt((worthCents - costUsd) * 100f / costUsd) : 0;
	}

	/// <summary>
	/// "25%", or empty when there is no discount.
	/// </summary>
	public static string GetDiscountString(int premium, int cash, int costUsd)
	{
		int pct = GetDiscountPct(premium, cash, costUsd);
		return pct > 0 ? pct + "%" : string.Empty;
	}
}
