// Stand-in for the native sharing service (not rebuilt): logs what it is asked and shares nothing.
using System;
using UnityEngine;

public class ShareController
{
	static ShareController instance;

	public Action<bool> SharingCompleteCallback;

	public static ShareController SharedController()
	{
		if (instance == null)
		{
			instance = new ShareController();
		}
		return instance;
	}

	public void ShowView(string text, byte[] image, int width, int height)
	{
		Debug.Log("ShareController: ShowView \"" + text + "\" (" + (image == null ? 0 : image.Length) + " bytes, " + width + "x" + height + ")");
	}
}
