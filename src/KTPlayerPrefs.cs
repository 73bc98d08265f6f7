using UnityEngine;

// The game's saved counters and flags, kept in PlayerPrefs and written to disk at once so they
// survive a quit.
public static class KTPlayerPrefs
{
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
