// Stand-in for the advertising service (not rebuilt): logs what it is asked and shows nothing.
using UnityEngine;

public static class AdvertisingSystem
{
	public static void ADShowNative()
	{
		Debug.Log("AdvertisingSystem: ADShowNative");
	}

	public static void ADShowMoreExciting()
	{
		Debug.Log("AdvertisingSystem: ADShowMoreExciting");
	}

	public static void ADShowAward(string id)
	{
		Debug.Log("AdvertisingSystem: ADShowAward " + id);
	}

	public static void ShowCpVideoAd()
	{
		Debug.Log("AdvertisingSystem: ShowCpVideoAd");
	}
}
