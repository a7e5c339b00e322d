// Stand-in for the UnbiasedTime plugin: the device clock, as the plugin gives it when no clock change was seen.
using System;

public class UnbiasedTime
{
	static UnbiasedTime s_Instance;
	public static UnbiasedTime Instance { get { return s_Instance ?? (s_Instance = new UnbiasedTime()); } }

	public DateTime Now() { return DateTime.Now; }
}
