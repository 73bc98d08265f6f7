// Stand-in for Photon PUN (classic API): PhotonNetwork, the static entry point of the network.
// Only the members the game calls. The state getters answer the real, disconnected state;
// the server side (connect, lobby, rooms, Instantiate, view IDs) belongs to "Online matches".
using UnityEngine;

public static class PhotonNetwork
{
	public static ServerSettings PhotonServerSettings = new ServerSettings();

	// The local player exists before any connection; the game sets its NickName.
	static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
	static Room currentRoom = null;
	static PhotonPlayer[] players = new PhotonPlayer[0];
	static bool isConnectedAndReady = false;
	static bool isConnecting = false;
	static bool isInsideLobby = false;
	static bool isMaster = false;

	public static PhotonPlayer player { get { return localPlayer; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer[] playerList { get { return (PhotonPlayer[])players.Clone(); } }
	public static bool connectedAndReady { get { return isConnectedAndReady; } }
	public static bool connecting { get { return isConnecting; } }
	public static bool insideLobby { get { return isInsideLobby; } }
	public static bool isMasterClient { get { return isMaster; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		throw new System.NotImplementedException("Online matches: connecting to the Photon server");
	}

	public static bool JoinLobby()
	{
		throw new System.NotImplementedException("Online matches: joining the lobby");
	}

	public static bool JoinRandomRoom()
	{
		throw new System.NotImplementedException("Online matches: joining a random room");
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		throw new System.NotImplementedException("Online matches: creating a room");
	}

	public static bool LeaveRoom(bool becomeInactive)
	{
		throw new System.NotImplementedException("Online matches: leaving the room");
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		throw new System.NotImplementedException("Online matches: PhotonNetwork.Instantiate");
	}

	public static void Destroy(GameObject targetGo)
	{
		throw new System.NotImplementedException("Online matches: PhotonNetwork.Destroy");
	}

	public static int AllocateViewID()
	{
		throw new System.NotImplementedException("Online matches: allocating a view ID");
	}

	public static void UnAllocateViewID(int viewID)
	{
		throw new System.NotImplementedException("Online matches: releasing a view ID");
	}
}
