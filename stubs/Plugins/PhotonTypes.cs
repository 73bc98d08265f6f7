// Stand-in for Photon PUN (classic API): the plain data types the game uses
// (PhotonPlayer, Room, RoomOptions, TypedLobby, PhotonTargets, DisconnectCause, ServerSettings,
// PhotonStream, PunRPCAttribute).
using System.Collections.Generic;

public class PhotonPlayer
{
	public readonly bool IsLocal;
	// The actor number in the current room (-1 outside a room).
	public int ID { get; internal set; }
	public string NickName;
	public string UserId { get; internal set; }

	public PhotonPlayer(bool isLocal, int id, string nickName)
	{
		IsLocal = isLocal;
		ID = id;
		NickName = nickName;
	}

	public override string ToString()
	{
		return "#" + ID + " '" + NickName + "'";
	}
}

public class Room
{
	public string Name;
	public int PlayerCount;
	public byte MaxPlayers;
	public bool IsOpen = true;
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool PublishUserId;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public enum PhotonTargets
{
	All,
	Others,
	AllBuffered,
	AllViaServer,
	AllBufferedViaServer
}

// The game only logs the cause by name; the stand-in's server never refuses a connection, so it has no values.
public enum DisconnectCause
{
}

public class ServerSettings
{
	public string AppID;
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPCAttribute : System.Attribute
{
}

// Values written with SendNext are read back in the same order with ReceiveNext.
public class PhotonStream
{
	readonly bool write;
	readonly Queue<object> data = new Queue<object>();

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		if (incomingData != null)
		{
			foreach (object o in incomingData)
			{
				data.Enqueue(o);
			}
		}
	}

	public bool isWriting { get { return write; } }

	public void SendNext(object obj)
	{
		data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		return data.Dequeue();
	}
}
