using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: loads GamePlayScene, then reads commands from standard input, one a line, until the end
// of input or `quit`. Saved progress is kept in the folder given by `--data <dir>` or GAME_DATA_DIR,
// else in the user's local application data folder.
public static class Program
{
	public static void Main(string[] args)
	{
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		int i = Array.IndexOf(args, "--data");
		if (i >= 0 && i + 1 < args.Length) dir = args[i + 1];
		if (string.IsNullOrEmpty(dir))
			dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DinoAdventure");
		Application.persistentDataPath = dir;

		Scenes.RegisterAll();
		var commands = new Commands();
		SceneManager.LoadScene("GamePlayScene");
		commands.Start();

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (line == "quit") break;
			commands.Run(line);
		}
		// Quitting saves the progress (PlayerPrefs), as the player's quit does.
		if (!EngineHost.QuitRequested) Application.Quit();
	}
}
