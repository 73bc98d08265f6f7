using System;
using System.Linq;
using UnityEngine;

// The host's `remote` commands: another player's client in the online room, played through the PUN
// stand-in's remote players. What reaches this client shows in the frame after the command.
public static class Remote
{
	// Returns whether a request went out (it is answered in the next frame).
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if (words.Length == 2 && words[0] == "join") return Join(words[1]);
			if (words.Length == 2 && words[0] == "leave")
			{
				PhotonNetwork.RemoveRemotePlayer(words[1]);
				return true;
			}
			if (words.Length >= 3 && words[0] == "rpc")
			{
				PhotonNetwork.RemoteRPC(words[1], words[2], words.Skip(3).ToArray<object>());
				return true;
			}
		}
		catch (InvalidOperationException e)
		{
			EngineHost.Output.WriteLine(e.Message);
			return false;
		}
		EngineHost.Output.WriteLine("usage: remote join <name> | remote leave <name> | remote rpc <name> <Method> [args]");
		return false;
	}

	// The remote client joins, and its game does what PhotonMatchMaker.StartGame does on joining: its
	// character (the scene's skin) at the spawn point of its place among the players by ID, with the
	// instantiation data {texture, tattoo, strength, name, user ID} of a new player (skin and tattoo 0,
	// the strength of level 1), then the character's Start tells the others it joined.
	static bool Join(string name)
	{
		PhotonPlayer remote = PhotonNetwork.AddRemotePlayer(name);
		if (remote == null)
		{
			EngineHost.Output.WriteLine(name + " cannot join: " + (PhotonNetwork.room == null ? "there is no room" : "the room is closed or full, or " + name + " is in it"));
			return false;
		}
		GameController gc = GameController.SharedController();
		int index = PhotonNetwork.playerList.Count(p => p.ID < remote.ID);
		Vector3 position = gc.spawnPoints[index].transform.position + new Vector3(0, 2, 0);
		object[] data = { 0, 0, 100, name, remote.UserId };
		PhotonNetwork.RemoteInstantiate(name, gc.CurrentSkin + "/Player", position, Quaternion.identity, data);
		PhotonNetwork.RemoteRPC(name, "ShowJoinedRoomMessage", name);
		return true;
	}
}
