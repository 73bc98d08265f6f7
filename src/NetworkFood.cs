using UnityEngine;

// Food shared over the network. Offline there is nothing to share, so its calls do nothing.
public class NetworkFood : Photon.MonoBehaviour
{
	public void DestroySelf()
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline)
		{
			return;
		}
		throw new System.NotImplementedException("Online matches: destroying food for all players");
	}

	public void RequestOwnership()
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline)
		{
			return;
		}
		throw new System.NotImplementedException("Online matches: food ownership");
	}
}
