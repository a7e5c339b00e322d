// Stand-in for the ad network SDK (rewarded videos, interstitials): it never has an ad to show.
using System;

namespace Ads
{
	public static class Advertising
	{
		/// <summary>
		/// Reports at once whether an ad was watched to the end: never, as no ad is available.
		/// </summary>
		public static void Show(string placement, Action<bool> onFinished) { onFinished(false); }
	}
}
