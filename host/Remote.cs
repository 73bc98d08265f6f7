using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host's `remote` commands: another player's client in the online room, played through the PUN
// stand-in's remote players. What reaches this client shows in the frame after the command.
public static class Remote
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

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
			int view = 0;
			int at = words.Length >= 3 && words[2].StartsWith("@") && int.TryParse(words[2].Substring(1), out view) ? 1 : 0;
			if (words.Length >= 3 + at && words[0] == "rpc")
			{
				PhotonNetwork.RemoteRPC(words[1], view, words[2 + at], words.Skip(3 + at).ToArray<object>());
				return true;
			}
			float x, z, health = -1;
			if ((words.Length == 4 || words.Length == 5) && words[0] == "move" && float.TryParse(words[2], NumberStyles.Float, Inv, out x)
				&& float.TryParse(words[3], NumberStyles.Float, Inv, out z) && (words.Length == 4 || float.TryParse(words[4], NumberStyles.Float, Inv, out health)))
				return Move(words[1], x, z, health);
		}
		catch (InvalidOperationException e)
		{
			EngineHost.Output.WriteLine(e.Message);
			return false;
		}
		EngineHost.Output.WriteLine("usage: remote join <name> | remote leave <name> | remote move <name> <x> <z> [health] | remote rpc <name> [@<viewID>] <Method> [args]");
		return false;
	}

	// The remote client joins, and its game does what PhotonMatchMaker.StartGame does on joining: its
	// character (the scene's skin) at the spawn point of its place among the players by ID, with the
	// instantiation data {texture, tattoo, strength, name, user ID} of a new player (skin and tattoo 0,
	// the strength of level 1), then the character's Start tells the others it joined; it sends where it
	// stands (the spawn point, on the ground) and, once its camera has turned, has the others follow its moves.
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
		PhotonNetwork.RemoteRPC(name, 0, "ShowJoinedRoomMessage", name);
		SendState(name, gc.spawnPoints[index].transform.position, Quaternion.identity, (int)data[2]);
		PhotonNetwork.RemoteRPC(name, 0, "EnableTransformUpdate");
		return true;
	}

	// Her game sends where she now stands (x, z, at her height), facing the way she went, and her health (if
	// not given, the one her bar here shows): her character walks there.
	static bool Move(string name, float x, float z, float health)
	{
		NetworkCharacter her = UnityEngine.Object.FindObjectsOfType<NetworkCharacter>().FirstOrDefault(c => !c.photonView.isMine && c.nameText.text == name);
		if (her == null) throw new InvalidOperationException("no character of '" + name + "' in the room");
		Vector3 to = new Vector3(x, her.transform.position.y, z), way = to - her.transform.position;
		SendState(name, to, way == Vector3.zero ? her.transform.rotation : Quaternion.LookRotation(way), health < 0 ? her.GetComponent<NetworkHealth>().energyBar.valueCurrent : health);
		return true;
	}

	// Her state as her NetworkCharacter.OnPhotonSerializeView writes it: position, rotation, the animator's SpeedX and
	// SpeedY (standing), health and the model's height (the T-Rex neither flies nor swims, so it stays 0).
	static void SendState(string name, Vector3 position, Quaternion rotation, float health)
	{
		PhotonNetwork.RemoteSerialize(name, position, rotation, 0f, 0f, health, 0f);
	}
}
