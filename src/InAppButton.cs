using UnityEngine;

// A shop button for one in-app product.
public class InAppButton : MonoBehaviour
{
	string inAppId;

	public void SetInAppId(string inAppId)
	{
		this.inAppId = inAppId;
	}

	// Asks the store to buy the product; GameController grants it when the store answers paid.
	public void OnPressed()
	{
		Store.Buy(inAppId);
	}
}
