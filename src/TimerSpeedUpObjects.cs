/*
 * Defines named speed-up kinds, each pairing a display label with a number of seconds to skip, and
 * one shared static instance per kind. These instances are the keys of the speed-up inventory
 * dictionary.
 */
using UnityEngine;

public class TimerSpeedUpType
{
	public string name;
	/// <summary>
	/// Seconds: the label "2 Minutes" pairs with 120, and this value is passed to SkipTime.
	/// </summary>
	public int time;

	public TimerSpeedUpType(string newName, int newTime)
	{
		name = newName;
		time = newTime;
	}
}

/// <summary>
/// TimerSpeedUpType does not override equality, so dictionary lookups match these exact instances
/// by reference.
/// </summary>
public static class TimerSpeedUps
{
	public static TimerSpeedUpType TwoMinute = new TimerSpeedUpType("2 Minutes", 120);
	public static TimerSpeedUpType FiveMinute = new TimerSpeedUpType("5 Minutes", 300);
	public static TimerSpeedUpType TenMinute = new TimerSpeedUpType("10 Minutes", 600);
	public static TimerSpeedUpType TwentyMinute = new TimerSpeedUpType("20 Minutes", 1200);
	public static TimerSpeedUpType FortyMinute = new TimerSpeedUpType("40 Minutes", 2400);
	public static TimerSpeedUpType OneHour = new TimerSpeedUpType("1 Hour", 3600);
	public static TimerSpeedUpType TwoHour = new TimerSpeedUpType("2 Hours", 7200);
}
