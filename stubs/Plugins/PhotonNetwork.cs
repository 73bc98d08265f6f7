// Stand-in for Photon PUN (classic API): PhotonNetwork, the static entry point of the network.
// One process plays the Photon server. Requests (connect, lobby, rooms) are answered in the next frame's Update by a
// hidden DontDestroyOnLoad pump, which raises PUN's callbacks on every MonoBehaviour that has them and calls
// OnPhotonSerializeView on the local player's views ten times a second. The server has only the room this process
// creates: leaving it closes it. The other players in it are remote clients that the host or a test adds through the
// stand-in's own members at the end of this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public static ServerSettings PhotonServerSettings = new ServerSettings();

	const int MaxViewIds = 1000;   // view IDs of actor n are n*1000+1 .. n*1000+999; scene views are below 1000
	const float SerializeInterval = 0.1f;

	// The local player exists before any connection; the game sets its NickName.
	static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
	static Room currentRoom;
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();   // in joining order: the first is the master
	static readonly List<PhotonPlayer> remotes = new List<PhotonPlayer>();   // remote players in the room or joining it
	static bool isConnectedAndReady, isConnecting, isInsideLobby, isLeaving;
	static int lastActor;
	static readonly HashSet<int> usedViewIds = new HashSet<int>();
	static readonly Dictionary<int, object[]> dataOfView = new Dictionary<int, object[]>();
	static readonly List<GameObject> networkObjects = new List<GameObject>();
	static readonly List<KeyValuePair<float, Action>> requests = new List<KeyValuePair<float, Action>>();
	static PhotonPump pump;
	static float nextSerialize;

	public static PhotonPlayer player { get { return localPlayer; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer[] playerList { get { return players.ToArray(); } }
	public static bool connectedAndReady { get { return isConnectedAndReady; } }
	public static bool connecting { get { return isConnecting; } }
	public static bool insideLobby { get { return isInsideLobby; } }
	public static bool isMasterClient { get { return currentRoom != null && players.Count > 0 && players[0] == localPlayer; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (isConnectedAndReady || isConnecting)
		{
			Debug.LogError("ConnectUsingSettings() failed: already connected or connecting.");
			return false;
		}
		isConnecting = true;
		Later(() =>
		{
			isConnecting = false;
			isConnectedAndReady = true;
			localPlayer.UserId = Guid.NewGuid().ToString();
			Callback("OnConnectedToMaster");
		});
		return true;
	}

	public static bool JoinLobby()
	{
		if (!CanAsk("JoinLobby", false)) return false;
		Later(() => { isInsideLobby = true; Callback("OnJoinedLobby"); });
		return true;
	}

	// Fails while no room is open: the only room is the one this process creates.
	public static bool JoinRandomRoom()
	{
		if (!CanAsk("JoinRandomRoom", false)) return false;
		Later(() => Callback("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!CanAsk("CreateRoom", false)) return false;
		Later(() =>
		{
			currentRoom = new Room { Name = roomName ?? Guid.NewGuid().ToString(), MaxPlayers = roomOptions != null ? roomOptions.MaxPlayers : (byte)0, PlayerCount = 1 };
			lastActor = 1;
			localPlayer.ID = 1;
			players.Clear();
			players.Add(localPlayer);
			remotes.Clear();
			isInsideLobby = false;
			Callback("OnJoinedRoom");
		});
		return true;
	}

	// The room is left in the next frame (OnLeftRoom; every network-instantiated object is destroyed) and the client is
	// back on the master server in the frame after (OnConnectedToMaster).
	public static bool LeaveRoom(bool becomeInactive)
	{
		if (currentRoom == null || isLeaving) return false;
		isLeaving = true;
		Later(() =>
		{
			foreach (GameObject go in networkObjects) if (go != null) UnityEngine.Object.Destroy(go);
			networkObjects.Clear();
			foreach (int id in new List<int>(usedViewIds)) if (id >= MaxViewIds) UnAllocateViewID(id);
			currentRoom = null;
			players.Clear();
			remotes.Clear();
			localPlayer.ID = -1;
			isLeaving = false;
			Callback("OnLeftRoom");
			Later(() => Callback("OnConnectedToMaster"));
		});
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (currentRoom == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") failed: the client is not in a room.");
			return null;
		}
		Tell("Instantiate " + prefabName);
		return InstantiateFor(localPlayer, prefabName, position, rotation, data);
	}

	// Only the owner (or the master, for scene objects) may destroy an object for everyone.
	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo != null ? targetGo.GetComponent<PhotonView>() : null;
		if (view == null || !view.isMine)
		{
			Debug.LogError("PhotonNetwork.Destroy failed: " + (view == null ? "the object has no PhotonView" : "the client does not own view " + view.viewID));
			return;
		}
		Tell("Destroy view " + view.viewID);
		foreach (PhotonView v in targetGo.GetComponentsInChildren<PhotonView>(true)) UnAllocateViewID(v.viewID);
		networkObjects.Remove(targetGo);
		UnityEngine.Object.Destroy(targetGo);
	}

	public static int AllocateViewID()
	{
		if (currentRoom == null)
		{
			Debug.LogError("AllocateViewID() failed: the client is not in a room.");
			return 0;
		}
		return Allocate(localPlayer.ID);
	}

	public static void UnAllocateViewID(int viewID)
	{
		usedViewIds.Remove(viewID);
		dataOfView.Remove(viewID);
	}

	// ---- inside the stand-in ----

	internal static object[] InstantiationDataOf(int viewID)
	{
		object[] data;
		return dataOfView.TryGetValue(viewID, out data) ? data : null;
	}

	static int Allocate(int actor)
	{
		for (int id = actor * MaxViewIds + 1; id < (actor + 1) * MaxViewIds; id++)
		{
			if (usedViewIds.Add(id)) return id;
		}
		throw new InvalidOperationException("no view ID left for actor " + actor);
	}

	// The prefab's views get their IDs, owner and data before the copy is made, so the copy's Awake sees them.
	static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
	{
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		PhotonView[] views = prefab != null ? prefab.GetComponentsInChildren<PhotonView>(true) : new PhotonView[0];
		if (views.Length == 0)
		{
			Debug.LogError("PhotonNetwork.Instantiate failed: " + (prefab == null ? "no prefab '" + prefabName + "' in Resources" : "prefab '" + prefabName + "' has no PhotonView"));
			return null;
		}
		var saved = new int[views.Length, 2];
		for (int i = 0; i < views.Length; i++)
		{
			saved[i, 0] = views[i].viewID;
			saved[i, 1] = views[i].ownerId;
			views[i].viewID = Allocate(owner.ID);
			views[i].ownerId = owner.ID;
			dataOfView[views[i].viewID] = data;
		}
		GameObject go;
		try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally
		{
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = saved[i, 0];
				views[i].ownerId = saved[i, 1];
			}
		}
		networkObjects.Add(go);
		return go;
	}

	// A request made in this frame is answered in the next frame's Update.
	static void Later(Action answer)
	{
		if (pump == null)
		{
			GameObject go = new GameObject("PhotonNetworkPump");
			UnityEngine.Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<PhotonPump>();
		}
		requests.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup, answer));
	}

	static bool CanAsk(string operation, bool inRoom)
	{
		if (isConnectedAndReady && !isLeaving && (currentRoom != null) == inRoom) return true;
		Debug.LogError(operation + "() failed: the client is " + (!isConnectedAndReady ? "not connected." : currentRoom != null ? "in a room." : "not in a room."));
		return false;
	}

	internal static void Pump()
	{
		float now = Time.realtimeSinceStartup;
		List<KeyValuePair<float, Action>> due = requests.FindAll(r => r.Key < now);
		requests.RemoveAll(r => r.Key < now);
		foreach (var r in due) r.Value();
	}

	// OnPhotonSerializeView(PhotonStream, PhotonMessageInfo) on every component of the local player's views, writing.
	internal static void Serialize()
	{
		if (currentRoom == null || Time.realtimeSinceStartup < nextSerialize) return;
		nextSerialize = Time.realtimeSinceStartup + SerializeInterval;
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (view.isMine) SerializeView(view, new PhotonStream(true, null), localPlayer);
		}
	}

	// OnPhotonSerializeView on every component of the view that has it; false when none has.
	static bool SerializeView(PhotonView view, PhotonStream stream, PhotonPlayer sender)
	{
		bool found = false;
		foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
		{
			object[] args = { stream };
			MethodInfo m = FindMethod(mb.GetType(), "OnPhotonSerializeView", args, false);
			if (m == null) continue;
			found = true;
			Call(m, mb, WithInfo(m, args, sender, view));
		}
		return found;
	}

	// A callback by name on every MonoBehaviour that has it (PunBehaviour overrides and plain methods alike).
	static void Callback(string name, params object[] args)
	{
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args, false);
			if (m != null && m.GetParameters().Length == args.Length) Call(m, mb, args);
		}
	}

	// Runs the [PunRPC] method on every component of the view's object; an IEnumerator result runs as a coroutine.
	internal static void RunRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender)
	{
		if (view == null) return;
		bool found = false;
		foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName, args, true);
			if (m == null) continue;
			found = true;
			IEnumerator routine = Call(m, mb, WithInfo(m, args, sender, view)) as IEnumerator;
			if (routine != null) mb.StartCoroutine(routine);
		}
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with [PunRPC] taking " + args.Length + " argument(s).");
	}

	// RPCs for a target in this process run at once, or in the next frame when they go through the server.
	internal static void SendRpc(PhotonView view, string methodName, object[] args, PhotonTargets? targets, PhotonPlayer targetPlayer)
	{
		if (currentRoom == null)
		{
			Debug.LogError("RPC " + methodName + " failed: the client is not in a room.");
			return;
		}
		args = args ?? new object[0];
		bool local = targetPlayer != null ? targetPlayer.IsLocal : targets != PhotonTargets.Others;
		if (targetPlayer == null || !targetPlayer.IsLocal)
			Tell("RPC " + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ") view " + view.viewID + " to " + (targetPlayer != null ? targetPlayer.NickName : targets.ToString()));
		if (!local) return;
		if (targets == PhotonTargets.AllViaServer || targets == PhotonTargets.AllBufferedViaServer) Later(() => RunRpc(view, methodName, args, localPlayer));
		else RunRpc(view, methodName, args, localPlayer);
	}

	internal static void TakeOwnership(PhotonView view)
	{
		Tell("Ownership of view " + view.viewID + " requested");
		Later(() => { if (view != null && currentRoom != null) view.ownerId = localPlayer.ID; });
	}

	// The arguments, and a PhotonMessageInfo (the game's own struct) when the method takes one after them.
	static object[] WithInfo(MethodInfo m, object[] args, PhotonPlayer sender, PhotonView view)
	{
		ParameterInfo[] ps = m.GetParameters();
		if (ps.Length == args.Length) return args;
		object[] call = new object[ps.Length];
		args.CopyTo(call, 0);
		call[args.Length] = Activator.CreateInstance(ps[args.Length].ParameterType, sender, (int)(Time.realtimeSinceStartup * 1000), view);
		return call;
	}

	// An instance method of that name (base classes' private ones included) whose parameters take the arguments,
	// optionally followed by a PhotonMessageInfo.
	static MethodInfo FindMethod(Type type, string name, object[] args, bool rpcOnly)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || (rpcOnly && !m.IsDefined(typeof(PunRPCAttribute), true))) continue;
				ParameterInfo[] ps = m.GetParameters();
				bool withInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType.Name == "PhotonMessageInfo";
				if (ps.Length != args.Length && !withInfo) continue;
				bool fits = true;
				for (int i = 0; i < args.Length && fits; i++)
					fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
				if (fits) return m;
			}
		}
		return null;
	}

	// An exception in a script is printed and the game goes on, as the engine does.
	static object Call(MethodInfo m, object target, object[] args)
	{
		try { return m.Invoke(target, args); }
		catch (TargetInvocationException e)
		{
			Exception inner = e.InnerException ?? e;
			EngineHost.Output.WriteLine(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
			return null;
		}
	}

	// What the other clients are sent.
	static void Tell(string message)
	{
		if (currentRoom != null) SentToOthers.Add(message);
	}

	// ---- the stand-in's own members, for the host and the tests ----

	// What this process sent to the other clients (RPCs that reach them, instantiations, destroys, ownership
	// requests), oldest first.
	public static readonly List<string> SentToOthers = new List<string>();

	// A remote client named name joins the current room in the next frame: playerList and room.PlayerCount grow and
	// OnPhotonPlayerConnected is raised. Null (and nothing happens) while there is no room or it is closed or full.
	public static PhotonPlayer AddRemotePlayer(string name)
	{
		if (currentRoom == null || isLeaving || !currentRoom.IsOpen || (currentRoom.MaxPlayers > 0 && remotes.Count + 1 >= currentRoom.MaxPlayers) || remotes.Exists(p => p.NickName == name)) return null;
		var remote = new PhotonPlayer(false, ++lastActor, name) { UserId = Guid.NewGuid().ToString() };
		remotes.Add(remote);
		Later(() =>
		{
			if (!remotes.Contains(remote)) return;
			players.Add(remote);
			currentRoom.PlayerCount++;
			Callback("OnPhotonPlayerConnected", remote);
		});
		return remote;
	}

	// The remote client named name instantiates a prefab as its own game would (in the next frame, after its join):
	// the copy here has its own view IDs, owner that client (isMine false) and that instantiation data.
	public static void RemoteInstantiate(string name, string prefabName, Vector3 position, Quaternion rotation, object[] data)
	{
		PhotonPlayer remote = Remote(name);
		Later(() => { if (remotes.Contains(remote)) InstantiateFor(remote, prefabName, position, rotation, data); });
	}

	// The remote client named name leaves in the next frame: OnPhotonPlayerDisconnected, and its objects are destroyed.
	public static void RemoveRemotePlayer(string name)
	{
		PhotonPlayer remote = Remote(name);
		remotes.Remove(remote);
		Later(() =>
		{
			if (!players.Remove(remote)) return;
			currentRoom.PlayerCount--;
			foreach (GameObject go in networkObjects.ToArray())
			{
				PhotonView view = go != null ? go.GetComponent<PhotonView>() : null;
				if (view == null || view.ownerId != remote.ID) continue;
				foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) UnAllocateViewID(v.viewID);
				networkObjects.Remove(go);
				UnityEngine.Object.Destroy(go);
			}
			Callback("OnPhotonPlayerDisconnected", remote);
		});
	}

	// The remote client named name sends an RPC to all on the view viewID (0: the first of its own views) with a
	// [PunRPC] method of that name taking the arguments; it runs here in the next frame with that client as the
	// sender. String arguments are converted to the method's parameter types (e.g. "3" for an int, "true" for a bool).
	public static void RemoteRPC(string name, int viewID, string methodName, params object[] args)
	{
		PhotonPlayer remote = Remote(name);
		Later(() =>
		{
			if (!remotes.Contains(remote)) return;
			foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
			{
				if (viewID == 0 ? view.ownerId != remote.ID : view.viewID != viewID) continue;
				foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
				{
					object[] converted = ConvertArgs(mb.GetType(), methodName, args);
					if (converted == null) continue;
					RunRpc(view, methodName, converted, remote);
					return;
				}
			}
			Debug.LogError("RPC " + methodName + " from " + name + ": " + (viewID == 0 ? "none of its views has" : "view " + viewID + " does not have") + " that [PunRPC] method for these arguments.");
		});
	}

	// The remote client named name sends its state as its game's serialization writes it: in the next frame
	// OnPhotonSerializeView reads these values, in order, on the first of its views that has the method.
	public static void RemoteSerialize(string name, params object[] data)
	{
		PhotonPlayer remote = Remote(name);
		Later(() =>
		{
			if (!remotes.Contains(remote)) return;
			foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
			{
				if (view.ownerId == remote.ID && SerializeView(view, new PhotonStream(false, data), remote)) return;
			}
		});
	}

	// Forgets the connection, room, players, views and requests (for tests, after EngineHost.Reset).
	public static void Reset()
	{
		localPlayer = new PhotonPlayer(true, -1, string.Empty);
		currentRoom = null;
		players.Clear();
		remotes.Clear();
		isConnectedAndReady = isConnecting = isInsideLobby = isLeaving = false;
		lastActor = 0;
		usedViewIds.Clear();
		dataOfView.Clear();
		networkObjects.Clear();
		requests.Clear();
		SentToOthers.Clear();
		if (pump != null) UnityEngine.Object.DestroyImmediate(pump.gameObject);
		pump = null;
		nextSerialize = 0;
	}

	static PhotonPlayer Remote(string name)
	{
		PhotonPlayer remote = remotes.Find(p => p.NickName == name);
		if (remote == null) throw new InvalidOperationException("no remote player '" + name + "' in the room");
		return remote;
	}

	static object[] ConvertArgs(Type type, string methodName, object[] args)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPCAttribute), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				int n = ps.Length > 0 && ps[ps.Length - 1].ParameterType.Name == "PhotonMessageInfo" ? ps.Length - 1 : ps.Length;
				if (n != args.Length) continue;
				try
				{
					var converted = new object[n];
					for (int i = 0; i < n; i++)
						converted[i] = args[i] is string s && ps[i].ParameterType != typeof(string) ? Convert.ChangeType(s, ps[i].ParameterType, CultureInfo.InvariantCulture) : args[i];
					return converted;
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { }
			}
		}
		return null;
	}
}

// The pump's component, on the object "PhotonNetworkPump" (kept across scene loads): it answers the requests and
// sends the local views' state.
public sealed class PhotonPump : MonoBehaviour
{
	void Update() { PhotonNetwork.Pump(); }

	void LateUpdate() { PhotonNetwork.Serialize(); }
}
