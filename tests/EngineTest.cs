using System;
using System.IO;
using UnityEngine;

// Each test starts from a fresh engine and a fresh, empty persistentDataPath.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	protected Commands host;

	// The host as a player starts it: GamePlayScene loaded, its commands ready, its output kept.
	protected void StartHost()
	{
		EngineHost.Output = output;
		Scenes.RegisterAll();
		host = new Commands();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlayScene");
		host.Start();
	}

	protected EngineTest()
	{
		EngineHost.Reset();
		PhotonNetwork.Reset();
		Store.Reset();
		AdManager.SetRewardedVideoAvailable(false);
		InputToEvent.inputHitPos = Vector3.zero;
		// The game's static state, as a new process has it.
		GameController.restartType = RestartType.kNone;
		Controller.isBattlesMode = false;
		Controller.gameModeType = Constants.GameModeType.kOffline;
		MoreGamesDownloader.moreGamesData = new System.Collections.Generic.List<MoreGamesData>();
		Application.persistentDataPath = dataPath;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
