// Stand-in for the Tapjoy SDK's placements (TapjoyUnity.TJPlacement): with the offer wall not connected, no placement ever has content.
using System;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

		string m_Name;

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement { m_Name = name }; }

		public string GetName() { return m_Name; }
		public bool IsContentAvailable() { return false; }
		public bool IsContentReady() { return false; }

		public void RequestContent()
		{
			if (OnRequestFailure != null) OnRequestFailure(this, "Tapjoy is not connected");
		}

		public void ShowContent() { }
	}
}
