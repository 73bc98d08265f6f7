// Stand-in for the analytics service (not rebuilt): logs what it is asked and sends nothing.
using UnityEngine;

public static class AnalyticsManager
{
	public static void LogUnableToConnectToPhoton(string cause)
	{
		Debug.Log("AnalyticsManager: LogUnableToConnectToPhoton " + cause);
	}
}
