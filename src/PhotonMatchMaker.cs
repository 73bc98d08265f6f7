/*
 * Runs Photon matchmaking for an online match. It connects with the stored app id, joins the
 * lobby, then joins a random room or creates one, and finally spawns the local player and starts
 * the game. JoinLobby is the entry point. When the client is not yet connected, it sets
 * shouldJoinLobby so that OnConnectedToMaster carries on into the lobby. OnJoinedLobby and
 * OnPhotonRandomJoinFailed only go ahead while the popup is visible, so closing it stops the
 * chain. LeaveRoom tears down chat and fires onGameEnd, and it runs on pause, on destroy and when
 * the popup is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using ExitGames.Client.Photon;

[RequireComponent(typeof(PhotonView))]
public class PhotonMatchMaker : Photon.PunBehaviour
{
	public Action onGameEnd;

	public Text logText;

	private const int maxPlayers = 6;
	public MatchMakerPopup matchMakerPopup;
	public const float ownershipTransferCallDelay = .5f;

	/// <summary>
	/// Assigned in Awake and returned by SharedInstance, so the most recent instance to wake is the
	/// one other code reaches.
	/// </summary>
	private static PhotonMatchMaker sharedInstance;
	/// <summary>
	/// Set by JoinLobby when it must connect first, and consumed by OnConnectedToMaster so the
	/// lobby is joined once the connection is ready. Closing the popup clears it, which cancels
	/// that pending join.
	/// </summary>
	private bool shouldJoinLobby;
	/// <summary>
	/// True from StartGame until LeaveRoom. It decides whether a player leaving changes the room's
	/// open state.
	/// </summary>
	private bool isGameInProgress;
	public static int maxPlayerKills = 8;

	private int myId;
	public static int localPlayerAttackerId = -1;

	const string version = "2.0";
	private static string appId;

	/// <summary>
	/// Filled through AddEnemy. The master client pushes each enemy's state to every newly
	/// connected player.
	/// </summary>
	private List<NetworkEnemy> enemies = new List<NetworkEnemy>();

	/// <summary>
	/// appId is read in ConnectToServer, so this should run before Start for the values to take
	/// effect.
	/// </summary>
	public static void SetReskinDetails(string photonAppId, int maxKills)
	{
		appId = photonAppId;
		maxPlayerKills = maxKills;
	}

	void Awake()
	{
		sharedInstance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start()
	{
		ConnectToServer();

		matchMakerPopup.onTimerEnd += OnTimerEnd;
		matchMakerPopup.onCloseButtonPressed += OnPopupClosePressed;
	}

	private void OnDestroy()
	{
		StopCoroutine("ShowRefreshButton");

		matchMakerPopup.onTimerEnd -= OnTimerEnd;
		matchMakerPopup.onCloseButtonPressed -= OnPopupClosePressed;
		LeaveRoom();
		onGameEnd = null;
		Destroy(sharedInstance);
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// The scene is reloaded only when a room was actually left, so pausing outside a match
			// does not reset the scene.
			bool didLeaveRoom = LeaveRoom();
			if (didLeaveRoom)
			{
				string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
			}
		}
	}

	void OnTimerEnd()
	{
		
	}

	void OnPopupClosePressed()
	{
		if (shouldJoinLobby)
		{
			shouldJoinLobby = false;
		}

		bool result = LeaveRoom();
	}

	public void ConnectToServer()
	{
		// The refresh-button timer restarts on each attempt. The button then appears four seconds
		// after the latest attempt unless a connection or lobby join hides it first.
		if (!PhotonNetwork.connectedAndReady)
		{			
			HideRefreshButton();
			StopCoroutine("ShowRefreshButton");
			StartCoroutine("ShowRefreshButton");

			PhotonNetwork.PhotonServerSettings.AppID = appId;
			PhotonNetwork.ConnectUsingSettings(version);
		}
	}
		
	IEnumerator ShowRefreshButton()
	{
		// Realtime waiting keeps the delay independent of Time.timeScale.
		yield return new WaitForSecondsRealtime(4);
		matchMakerPopup.ShowRefreshButton(true);
	}

	/// <summary>
	/// Called with true from OnJoinedRoom and with false when another player connects. For example,
	/// with 2 of 6 players present the popup shows 4 remaining. A room that reaches 6 players is
	/// closed so no one else joins.
	/// </summary>
	private void CheckForGameStart(bool isMe)
	{
		int cur = PhotonNetwork.room.PlayerCount;
		int max = PhotonNetwork.room.MaxPlayers;
		int remaining = max - cur;
		string playerText = "玩家"; 
		if(remaining > 1)
			playerText = "玩家";

		matchMakerPopup.Show("加入游戏。等待 " + remaining + " 位 " + playerText + "!");
		matchMakerPopup.ShowLeaveButton(true);
		matchMakerPopup.ShowCloseButton(false);

		if (cur == maxPlayers)
		{
			PhotonNetwork.room.IsOpen = false;
		}

		StartGame(isMe);
	}

	private void StartGame(bool isMe)
	{
		// Only the client that just joined spawns its own player. Other clients only refresh the
		// waiting text.
		if (!isMe) 
		{
			return;
		}

		matchMakerPopup.Hide ();
		matchMakerPopup.ShowLeaveButton(false);
		matchMakerPopup.ShowCloseButton(false);

		PhotonPlayer[] players = PhotonNetwork.playerList;
		// Sorting by Photon ID gives each client a stable spawn slot. For example, with IDs 3, 1
		// and 7 and the local ID 7, the sorted order is 1, 3, 7, so myIndex is 2 and
		// spawnPoints[2] is used.
		players = players.ToList ().OrderBy (p => p.ID).ToArray ();

		int myIndex = 0;
		for (int i = 0; i < players.Length; i++) 
		{
			if (players [i].IsLocal) 
			{
				myIndex = i;
				break;
			}
		}
		
		// Disable audio listener to prevent "more then 1 listener" warning.
		Camera.main.GetComponent<AudioListener>().enabled = false;

		PlayerSpawnPoint[] spawnPoints = GameController.SharedController().spawnPoints;
		// The spawn is lifted two units above the spawn point.
		Vector3 spawnPosition = spawnPoints[myIndex].transform.position + new Vector3(0, 2, 0);

		int myPhotonID = players[myIndex].ID;
		int myCharacterIndex = Controller.GetTextureIndex(0);
		int myTatooIndex = Controller.GetTatooIndex(0);
		int myStrength = Controller.GetStrength();
		string userName = Controller.GetUserName();

		myId = myPhotonID;
		// Receivers read this instantiation data by position: character index, tattoo index,
		// strength, user name, user id.
		GameObject myPlayer = PhotonNetwork.Instantiate(GameController.SharedController().CurrentSkin + "/Player", spawnPosition, Quaternion.identity, 0, new object[] { myCharacterIndex, myTatooIndex, myStrength, userName, PhotonNetwork.player.UserId});
		GameController.SharedController().StartOnlineGame(true);
		GameController.SharedController().InitializeItems(myPlayer.GetComponent<KTPlayer>(), true);
        GameController.SharedController().surpriseObjectController.SetupStartingMagicItem(myPlayer.GetComponent<KTPlayer>());

		GameController.SharedController().uiController.chatPanel.RegisterForMessages();
		// Only the master client generates enemies, so they exist once across the room.
		if (PhotonNetwork.isMasterClient && GetComponent<NetworkEnemyGenerator>()) 
		{
			GetComponent<NetworkEnemyGenerator>().GenerateEnemies();
		}

		if (GetComponent<NetworkFoodConfigurer>())
		{
			GetComponent<NetworkFoodConfigurer>().ConfigureFoodItems();
		}

		isGameInProgress = true;
		PhotonNetwork.player.NickName = userName;
	}

	private void JoinRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();
		matchMakerPopup.Show("正在寻找游戏。。。");
	}

	private void HideRefreshButton()
	{
		StopCoroutine("ShowRefreshButton");
		matchMakerPopup.ShowRefreshButton(false);
	}

	public static PhotonMatchMaker SharedInstance()
	{
		return sharedInstance;
	}

	#region PUN Callbacks

	public override void OnConnectedToMaster()
	{
		print("Photon Connected!");
		HideRefreshButton();

		if (shouldJoinLobby)
		{
			shouldJoinLobby = false;
			matchMakerPopup.Show("加入大厅。。。");
			PhotonNetwork.JoinLobby();
		}
	}

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        AnalyticsManager.LogUnableToConnectToPhoton(cause.ToString());
    }

	public override void OnJoinedLobby()
	{
		HideRefreshButton();

		if (matchMakerPopup.IsVisible())
		{
			JoinRandomRoom();
		}
	}

	public override void OnJoinedRoom()
	{
		HideRefreshButton();		
		ChatController.SharedController().JoinChatRoom(PhotonNetwork.room.Name);
		CheckForGameStart(true);
	}

	public override void OnLeftRoom()
	{
		ChatController.SharedController().LeaveChatRoom();
		GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
	}

	/// <summary>
	/// Runs when no joinable room exists. An unnamed room lets the server pick the name.
	/// PublishUserId exposes user ids, which the player instantiation data and RemovePlayerScore
	/// rely on.
	/// </summary>
	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		if (matchMakerPopup.IsVisible())
		{
			RoomOptions options = new RoomOptions();
			options.MaxPlayers = maxPlayers;
			options.PublishUserId = true;
			PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
			matchMakerPopup.Show("正在创建新房间。。。");
		}
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		CheckForGameStart(false);

		// Only the master client sends existing enemy and character state to the newcomer, so that
		// player gets one update per object.
		if (PhotonNetwork.isMasterClient)
		{
			for (int i = 0; i < enemies.Count; i++)
			{
				enemies[i].UpdateState(newPlayer);
			}

			NetworkCharacter[] characters = FindObjectsOfType<NetworkCharacter>();

			for (int i = 0; i < characters.Length; i++)
			{
				characters[i].UpdateState(newPlayer);
			}
		}
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		// During a match the room reopens when a player leaves, so a replacement can join. It
		// stays closed only when the player list is empty.
		if (isGameInProgress)
        {
			PhotonPlayer[] players = PhotonNetwork.playerList;
            if (players.Length == 0)
            {
                PhotonNetwork.room.IsOpen = false;
            }
            else
            {
                PhotonNetwork.room.IsOpen = true;
            }
        }

		GameController.SharedController().uiController.RemovePlayerScore(otherPlayer.UserId);
	}

	#endregion

	public void JoinLobby()
	{
		// If already in the lobby, a random room is joined straight away. Otherwise the client
		// enters the lobby first and OnJoinedLobby continues.
		if (PhotonNetwork.connectedAndReady)
		{
			if (PhotonNetwork.insideLobby)
			{
				JoinRandomRoom();
			}			
			else
			{
				matchMakerPopup.Show("加入大厅。。。");
				matchMakerPopup.ShowCloseButton(true);
				PhotonNetwork.JoinLobby();
			}
		}
		else
		{
			// When not connected, the lobby join is deferred through shouldJoinLobby. A new
			// connect starts only if one is not already under way.
			if (!PhotonNetwork.connecting)
			{
				ConnectToServer();
			}
		
			matchMakerPopup.Show("正在连接到服务器。。。");
			matchMakerPopup.ShowCloseButton(true);

			shouldJoinLobby = true;
		}
	}

	public bool LeaveRoom()
	{		
		// Returns whether a room was left. The in-progress flag is cleared in either case, and
		// onGameEnd fires only when a room was actually left.
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom(true);

			if (FindObjectOfType<EnergyBarToolkit.MadPanel>())
			{
				FindObjectOfType<EnergyBarToolkit.MadPanel>().enabled = false;
			}

			GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
			ChatController.SharedController().LeaveChatRoom();
			if (onGameEnd != null)
			{
				onGameEnd();
			}
			isGameInProgress = false;
			return true;
        } 
		else 
		{
			isGameInProgress = false;
			return false;
		}
	}

	public void ShowLogText(string log)
	{
		// Each entry is appended on its own line, so the log accumulates rather than being
		// replaced.
		logText.text += log + "\n";
	}

    public void AddEnemy(NetworkEnemy enemy)
    {
        enemies.Add(enemy);
    }
}
