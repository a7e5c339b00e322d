using System;

public partial class User
{
	/// <summary>
	/// Seconds left in the runtime race deal, or 0 outside its start and end dates.
	/// </summary>
	public int specialRaceOfferSecondsRemaining
	{
		get
		{
			TTRuntimeVars vars = TTRuntime.Instance.Variables;
			TTDateTime now = TTDateTime.Now;
			if (now < TTRuntime.Instance.GetRuntimeDateTime(vars.raceDealStartDate, TTDateTime.MaxValue))
				return 0;
			TimeSpan left = TTRuntime.Instance.GetRuntimeDateTime(vars.raceDealEndDate, TTDateTime.MinValue) - now;
			return left.TotalSeconds > 0 ? (int)left.TotalSeconds : 0;
		}
	}
}
