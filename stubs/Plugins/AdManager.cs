// Stand-in for the ad service's AdManager (not rebuilt): logs what it is asked.
// A rewarded video is never available unless a test makes one available (stand-in's own member).
using System;
using UnityEngine;

public static class AdManager
{
	public static bool duringGamePlay;

	static bool rewardedVideoAvailable;
	static Action rewardVideoCompletion;

	// Stand-in's own: makes a rewarded video available (or not) to ShowRewardedVideo.
	public static void SetRewardedVideoAvailable(bool available)
	{
		rewardedVideoAvailable = available;
	}

	// Stand-in's own: the shown video plays to its end, which runs the registered completion.
	public static void FinishRewardedVideo()
	{
		Debug.Log("AdManager: rewarded video finished");
		if (rewardVideoCompletion != null)
		{
			rewardVideoCompletion();
		}
	}

	// Answers whether a video was shown.
	public static bool ShowRewardedVideo()
	{
		Debug.Log("AdManager: ShowRewardedVideo (" + (rewardedVideoAvailable ? "shown" : "none available") + ")");
		return rewardedVideoAvailable;
	}

	public static void RegisterRewardVideoCompletion(Action completion)
	{
		Debug.Log("AdManager: RegisterRewardVideoCompletion");
		rewardVideoCompletion = completion;
	}

	public static void UnRegisterRewardVideoCompletion()
	{
		Debug.Log("AdManager: UnRegisterRewardVideoCompletion");
		rewardVideoCompletion = null;
	}
}
