using UnityEngine;

// A shop button for one in-app product.
public class InAppButton : MonoBehaviour
{
	string inAppId;

	public void SetInAppId(string inAppId)
	{
		this.inAppId = inAppId;
	}

	public void OnPressed()
	{
		throw new System.NotImplementedException("Points and levels: buying " + inAppId + " from the app store");
	}
}
