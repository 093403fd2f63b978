/*
 * Holds the count owned of each timer speed-up kind, filled in Awake with zero two-minute and one
 * of each other kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerSpeedUpsManager : MonoBehaviour {
	public Dictionary<TimerSpeedUpType, int> speedUpInv = new Dictionary<TimerSpeedUpType, int>();

	void Awake () 
	{	
		speedUpInv.Add(TimerSpeedUps.TwoMinute, 0);
		speedUpInv.Add(TimerSpeedUps.FiveMinute, 1);
		speedUpInv.Add(TimerSpeedUps.TenMinute, 1);
		speedUpInv.Add(TimerSpeedUps.TwentyMinute, 1);
		speedUpInv.Add(TimerSpeedUps.FortyMinute, 1);
		speedUpInv.Add(TimerSpeedUps.OneHour, 1);
		speedUpInv.Add(TimerSpeedUps.TwoHour, 1);
	}
}
