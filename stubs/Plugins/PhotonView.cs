// Stand-in for Photon PUN (classic API): PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour.
// RPCs and ownership requests go through PhotonNetwork, which plays the server.
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	// The actor number of the owning player; 0 for a scene view, which the master client owns.
	public int ownerId;

	// The data given to PhotonNetwork.Instantiate for the object this view came with.
	public object[] instantiationData { get { return PhotonNetwork.InstantiationDataOf(viewID); } }

	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, parameters, target, null);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, parameters, null, targetPlayer);
	}

	// Granted by the server: the view is the local player's from the next frame.
	public void RequestOwnership()
	{
		PhotonNetwork.TakeOwnership(this);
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
