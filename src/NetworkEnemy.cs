using UnityEngine;

// An enemy shared over the network.
public class NetworkEnemy : Photon.MonoBehaviour
{
	public void CheckAndRequestOwnership()
	{
		throw new System.NotImplementedException("Online matches: enemy ownership");
	}

	public void UpdateState(PhotonPlayer player)
	{
		throw new System.NotImplementedException("Online matches: sending the enemy state to a new player");
	}
}
