using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Online matches over the PUN stand-in, through the scene the host builds and the host's commands.
public class OnlineTests : EngineTest
{

	GameController Game { get { return GameController.SharedController(); } }
	string Board { get { return Game.uiController.uIHandler.gameUI.leaderboardText.text; } }

	// Starts the host and presses online: the match maker connects, joins the lobby, finds no room and creates one.
	void StartOnline()
	{
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOnlineGamePressed");
		host.Run("wait 0.02");
		host.Run("wait 1");
	}

	NetworkCharacter Character(string name)
	{
		return Object.FindObjectsOfType<NetworkCharacter>().FirstOrDefault(c => c.nameText.text == name);
	}

	[Fact]
	public void JoiningCreatesARoomAndStartsTheGameWithThePlayersInstantiationData()
	{
		StartOnline();
		Assert.Contains("正在寻找游戏。。。", output.ToString());
		Assert.Contains("正在创建新房间。。。", output.ToString());
		Assert.NotNull(PhotonNetwork.room);
		Assert.Equal(6, PhotonNetwork.room.MaxPlayers);
		Assert.Equal(1, PhotonNetwork.room.PlayerCount);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.False(Game.uiController.uIHandler.menuUI.gameObject.activeSelf);
		Assert.Contains("第一个 " + PhotonMatchMaker.maxPlayerKills + " 杀戮赢得比赛", output.ToString());

		PhotonView view = Game.player.GetComponent<PhotonView>();
		Assert.True(view.isMine);
		Assert.Equal(new object[] { Controller.GetTextureIndex(0), Controller.GetTatooIndex(0), Controller.GetStrength(), Controller.GetUserName(), PhotonNetwork.player.UserId }, view.instantiationData);
		Assert.Equal(Game.spawnPoints[0].transform.position.x, Game.player.transform.position.x);
		Assert.Equal("Player: 0", Board);

		// The master's network enemies, one on each of the generator's points.
		NetworkEnemyGenerator generator = PhotonMatchMaker.SharedInstance().GetComponent<NetworkEnemyGenerator>();
		NetworkEnemy[] enemies = Object.FindObjectsOfType<NetworkEnemy>().Where(e => e.photonView.viewID >= 1000).ToArray();
		Assert.Equal(generator.enemySpawnPoints.Length, enemies.Length);
		Assert.All(enemies, e => Assert.True(e.photonView.isMine));
		Assert.Equal(new[] { "Instantiate Network/Raptor", "Instantiate Network/Deer", "Instantiate Network/Raptor", "Instantiate Network/Deer" },
			PhotonNetwork.SentToOthers.Where(m => m.StartsWith("Instantiate Network/")));
	}

	[Fact]
	public void ARemotePlayerJoinsWithHerNameOnTheBoardAndLeaves()
	{
		StartOnline();
		host.Run("remote join Ann");
		Assert.Equal(2, PhotonNetwork.room.PlayerCount);
		Assert.Contains("加入游戏。等待 4 位 玩家!", output.ToString());
		Assert.Contains("Ann 加入游戏", output.ToString());
		NetworkCharacter ann = Character("Ann");
		Assert.False(ann.photonView.isMine);
		Assert.Equal(PhotonNetwork.playerList[1].ID, ann.photonView.ownerId);
		Assert.Equal(Game.spawnPoints[1].transform.position.x, ann.transform.position.x);
		host.Run("wait 0.5");
		Assert.Equal("Player: 0\nAnn: 0", Board);

		// An attack reaches her when she stands in front of the player.
		ann.transform.position = Game.player.transform.position + Game.player.transform.forward * 2;
		host.Run("press GameUI.OnAttackPressed");
		host.Run("wait 1");
		Assert.Contains(PhotonNetwork.SentToOthers, m => m.StartsWith("RPC DoDamage") && m.Contains("view " + ann.photonView.viewID));
		// Her attack beside the player runs here too, but only her own game sends its hit.
		float health = Object.FindObjectOfType<GameUI>().healthSlider.CurrentValue;
		host.Run("remote move Ann -25 2");
		host.Run("wait 2");
		host.Run("remote rpc Ann StartAttack");
		host.Run("wait 1");
		Assert.Equal(health, Object.FindObjectOfType<GameUI>().healthSlider.CurrentValue);

		host.Run("remote leave Ann");
		host.Run("wait 0.1");
		Assert.Equal(1, PhotonNetwork.room.PlayerCount);
		Assert.Null(Character("Ann"));
		Assert.Equal("Player: 0", Board);

		// A full room closes; a player leaving the match reopens it.
		foreach (string name in new[] { "Bob", "Cid", "Dan", "Eve", "Fay" }) host.Run("remote join " + name);
		Assert.Equal(6, PhotonNetwork.room.PlayerCount);
		Assert.False(PhotonNetwork.room.IsOpen);
		host.Run("remote leave Cid");
		Assert.True(PhotonNetwork.room.IsOpen);
		Assert.DoesNotContain("Cid", Board);
	}

	[Fact]
	public void TheKillThatReachesMaxPlayerKillsAnnouncesTheWinnerAndTheMenuReturns()
	{
		StartOnline();
		host.Run("remote join Ann");
		for (int kills = 1; kills < PhotonMatchMaker.maxPlayerKills; kills++)
		{
			host.Run("remote rpc Ann IncrementMyKills 0 false");
			Assert.Equal("Ann: " + kills + "\nPlayer: 0", Board);
		}
		Assert.DoesNotContain("游戏结束", output.ToString());
		host.Run("remote rpc Ann IncrementMyKills 0 false");
		Assert.Contains("游戏结束 - 赢家是 Ann", output.ToString());

		// The message shows for 6 s, then the room is left and the scene reloads with the menu.
		host.Run("wait 7");
		Assert.Null(PhotonNetwork.room);
		Assert.Contains("Score submitted: 0", output.ToString());
		Assert.True(Game.uiController.uIHandler.menuUI.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ARemotePlayerStandsWhereSheJoinedAndWalksWhereHerGameSendsHer()
	{
		StartOnline();
		host.Run("remote join Ann");
		host.Run("wait 2");
		NetworkCharacter ann = Character("Ann");
		Assert.Equal(Game.spawnPoints[1].transform.position, ann.transform.position);
		host.Run("remote move Ann -25 4 60");
		host.Run("wait 2");
		Assert.Equal(0f, Vector3.Distance(new Vector3(-25, 0, 4), ann.transform.position), 2);
		Assert.Equal(60, ann.GetComponent<NetworkHealth>().energyBar.valueCurrent);
	}

	[Fact]
	public void HerGameCreditsThePlayersKillsOnHisViewAndTheEighthWinsTheMatchForHim()
	{
		StartOnline();
		host.Run("remote join Ann");
		for (int kills = 1; kills <= PhotonMatchMaker.maxPlayerKills; kills++)
		{
			Assert.DoesNotContain("游戏结束", output.ToString());
			host.Run("remote rpc Ann @1001 IncrementMyKills 2001 true");
			Assert.StartsWith("Player: " + kills + "\n", Board);
		}
		Assert.Contains("游戏结束 - 赢家是 Player", output.ToString());
		Assert.Equal(20000, Controller.GetCurrency());
	}

	[Fact]
	public void CloseOnThePopupAbandonsTheSearch()
	{
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOnlineGamePressed");
		Assert.True(PhotonNetwork.insideLobby);
		host.Run("press MatchMakerPopup.OnClosePressed");
		host.Run("wait 1");
		Assert.Null(PhotonNetwork.room);
		Assert.False(PhotonMatchMaker.SharedInstance().matchMakerPopup.IsVisible());
		Assert.True(Game.uiController.uIHandler.menuUI.gameObject.activeInHierarchy);
	}

	// PUN's sample components in a room of their own: a box prefab (view and OnClickDestroy) in Resources.
	[Fact]
	public void ThePunSampleComponentsInstantiateAllocateAndDestroyInARoom()
	{
		EngineHost.BeginAssets();
		var prefab = new GameObject("Box");
		prefab.AddComponent<OnClickDestroy>();
		EngineHost.EndAssets();
		EngineHost.RegisterAsset("Box", prefab);
		ManualPhotonViewAllocator allocator = null;
		EngineHost.RegisterScene("PunSamples", () =>
		{
			var spawn = new GameObject("Spawn");
			spawn.transform.position = new Vector3(10, 0, 0);
			var onJoined = new GameObject("OnJoined").AddComponent<OnJoinedInstantiate>();
			onJoined.SpawnPosition = spawn.transform;
			onJoined.PrefabsToInstantiate = new[] { prefab };
			allocator = new GameObject("Allocator").AddComponent<ManualPhotonViewAllocator>();
			allocator.Prefab = prefab;
			allocator.GetComponent<PhotonView>().viewID = 1;
		});
		SceneManager.LoadScene("PunSamples");
		EngineHost.RunFrame();
		PhotonNetwork.ConnectUsingSettings("1");
		EngineHost.RunFrame();
		PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
		EngineHost.RunFrame();

		// On joining: the box 2 from the spawn, level with it, the local player's.
		OnClickDestroy box = Object.FindObjectsOfType<OnClickDestroy>().Single();
		Assert.Equal(2f, Vector3.Distance(new Vector3(10, 0, 0), box.transform.position), 3);
		Assert.Equal(0f, box.transform.position.y);
		Assert.True(box.photonView.isMine);
		int boxId = box.photonView.viewID;
		// A click destroys it over the network and frees its ID.
		box.OnClick();
		EngineHost.RunFrame();
		Assert.True(box == null);
		Assert.Contains("Destroy view " + boxId, PhotonNetwork.SentToOthers);

		// A manual view: the ID allocated here, the box made by a buffered RPC 5 over the input's hit point.
		InputToEvent.inputHitPos = new Vector3(1, 0, 1);
		allocator.AllocateManualPhotonView();
		Assert.Contains("RPC InstantiateRpc(" + boxId + ") view 1 to AllBuffered", PhotonNetwork.SentToOthers);
		OnClickDestroy manual = Object.FindObjectsOfType<OnClickDestroy>().Single();
		Assert.Equal(new Vector3(1, 5, 1), manual.transform.position);
		Assert.Equal(boxId, manual.photonView.viewID);
		Assert.True(manual.DestroyByRpc);
		// Its click (in a frame's Update, as input comes) destroys it by RPC.
		manual.gameObject.AddComponent<ClickInUpdate>();
		EngineHost.RunFrame();
		EngineHost.RunFrame();
		Assert.True(manual == null);
		Assert.Contains("RPC DestroyRpc() view " + boxId + " to AllBuffered", PhotonNetwork.SentToOthers);
		Assert.Equal(boxId, PhotonNetwork.AllocateViewID());
	}
}

// Clicks the OnClickDestroy on its object in its first Update.
public class ClickInUpdate : MonoBehaviour
{
	void Update()
	{
		GetComponent<OnClickDestroy>().OnClick();
		enabled = false;
	}
}
