using UnityEngine;

// Food shared over the network. Offline there is nothing to share, so its calls do nothing.
public class NetworkFood : Photon.MonoBehaviour
{
	// Eaten food goes for every player. The eater took the food over when it reached it (RequestOwnership).
	public void DestroySelf()
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline)
		{
			return;
		}
		PhotonNetwork.Destroy(gameObject);
	}

	public void RequestOwnership()
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline)
		{
			return;
		}
		if (!photonView.isMine)
		{
			photonView.RequestOwnership();
		}
	}
}
