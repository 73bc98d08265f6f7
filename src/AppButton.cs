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

	// Only the Android and iPhone stores are known; other platforms have no store page to open.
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
	}
}
