using System;
using UnityEngine;

// The points boost (2x): the multiplier and its expiry are saved, so the boost lasts
// timeInMinutesFor2X minutes of the clock, across restarts.
public class PointsMultiplayerController
{
	public static int timeInMinutesFor2X = 30;

	const string multiplierKey = "PointsMultiplier";
	const string expiryKey = "PointsMultiplierExpiry";

	public static void SetMultiplayer(int multiplier)
	{
		PlayerPrefs.SetInt(multiplierKey, multiplier);
		PlayerPrefs.SetString(expiryKey, DateTime.Now.AddMinutes(timeInMinutesFor2X).Ticks.ToString());
		PlayerPrefs.Save();
	}

	public static DateTime GetExpiryDateTime()
	{
		long ticks;
		if (long.TryParse(PlayerPrefs.GetString(expiryKey, string.Empty), out ticks))
		{
			return new DateTime(ticks);
		}
		return DateTime.MinValue;
	}

	// 1 when no boost was bought or it has expired.
	public static int GetMultiplayer()
	{
		if (DateTime.Now >= GetExpiryDateTime())
		{
			return 1;
		}
		return PlayerPrefs.GetInt(multiplierKey, 1);
	}
}
