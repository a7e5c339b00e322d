// Stand-in for the Tapjoy SDK's connection (TapjoyUnity.Tapjoy): the offer wall is not reachable, so connecting fails.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action OnSetUserIDSuccess;
		public static event Action<string> OnSetUserIDFailure;

		public static bool IsConnected { get { return false; } }

		public static void Connect(string sdkKey)
		{
			if (OnConnectFailure != null) OnConnectFailure();
		}

		public static void SetUserID(string userId)
		{
			if (OnSetUserIDFailure != null) OnSetUserIDFailure("Tapjoy is not connected");
		}
	}
}
