// Stand-in for the platform billing store (in-app purchases): nothing is paid here, so a purchase fails unless a test has set it to succeed.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class Store
	{
		static readonly List<string> s_Paid = new List<string>();

		/// <summary>
		/// For tests: the next purchase of this product is paid.
		/// </summary>
		public static void SetPurchaseSucceeds(string productId) { s_Paid.Add(productId); }

		public static void Purchase(string productId, Action onPaid, Action<string> onFailed)
		{
			if (s_Paid.Remove(productId)) onPaid();
			else onFailed("The payment was not made.");
		}
	}
}
