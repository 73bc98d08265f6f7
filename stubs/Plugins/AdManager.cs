// Stand-in for the ad service's AdManager (not rebuilt): logs what it is asked.
// A rewarded video is never available unless a test makes one available (stand-in's own member);
// nothing is drawn, so a shown video ends at once: the completion registered after it is called.
using System;
using UnityEngine;

public static class AdManager
{
	public static bool duringGamePlay;

	static bool rewardedVideoAvailable;
	static bool playing;

	// Stand-in's own: makes a rewarded video available (or not) to ShowRewardedVideo.
	public static void SetRewardedVideoAvailable(bool available)
	{
		rewardedVideoAvailable = available;
	}

	// Answers whether a video was shown.
	public static bool ShowRewardedVideo()
	{
		Debug.Log("AdManager: ShowRewardedVideo (" + (rewardedVideoAvailable ? "shown" : "none available") + ")");
		playing = rewardedVideoAvailable;
		return rewardedVideoAvailable;
	}

	public static void RegisterRewardVideoCompletion(Action completion)
	{
		Debug.Log("AdManager: RegisterRewardVideoCompletion");
		if (playing)
		{
			playing = false;
			completion();
		}
	}

	public static void UnRegisterRewardVideoCompletion()
	{
		Debug.Log("AdManager: UnRegisterRewardVideoCompletion");
	}
}
