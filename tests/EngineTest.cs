using System;
using System.IO;
using UnityEngine;

// Each test starts from a fresh engine and a fresh, empty persistentDataPath.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		EngineHost.Reset();
		PhotonNetwork.Reset();
		Application.persistentDataPath = dataPath;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
