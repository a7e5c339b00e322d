// Stand-in for the UnbiasedTime plugin: the device clock, as the plugin gives it when no clock change was seen.
// Offset lets a test move the device clock (time passing for timers, energy and cooldowns); it is zero in play.
using System;

public class UnbiasedTime
{
	static UnbiasedTime s_Instance;
	public static UnbiasedTime Instance { get { return s_Instance ?? (s_Instance = new UnbiasedTime()); } }

	public static TimeSpan Offset;

	public DateTime Now() { return DateTime.Now + Offset; }
}
