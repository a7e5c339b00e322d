using System.Net.NetworkInformation;

/// <summary>
/// Whether the device has a network connection.
/// </summary>
public static class TTNetworkTester
{
	public static bool IsOnline()
	{
		return NetworkInterface.GetIsNetworkAvailable();
	}
}
