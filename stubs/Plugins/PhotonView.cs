// Stand-in for Photon PUN (classic API): PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour.
// Sending RPCs belongs to "Online matches".
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	// The actor number of the owning player; a view is the local player's when they match.
	public int ownerId;
	public object[] instantiationData;

	public bool isMine { get { return ownerId == PhotonNetwork.player.ID; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		throw new System.NotImplementedException("Online matches: RPC " + methodName);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		throw new System.NotImplementedException("Online matches: RPC " + methodName);
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	// PUN's callbacks as overridable methods; the network calls them by name.
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
	}
}
