using UnityEngine;
using UnityEngine.UI;

// One game on the more-games page: shows its name, and a tap opens its store page on this platform.
public class AppButton : MonoBehaviour
{
	public Text nameText;

	string appleId;
	string googlePackageName;

	public void Init(string name, string appleId, string googlePackageName, string amazonPackageName)
	{
		nameText.text = name;
		this.appleId = appleId;
		this.googlePackageName = googlePackageName;
	}

	// Android opens its store app, iPhone the App Store; any other player (a desktop) has no store app
	// and opens the Google Play page on the web.
	public void OnPressed()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("market://details?id=" + googlePackageName);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/id" + appleId);
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + googlePackageName);
		}
	}
}
