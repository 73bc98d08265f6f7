using UnityEngine;

// The scenes the host can load, by name, as a build's scene list would have them.
public static class Scenes
{
	public static void RegisterAll()
	{
		PlayerPrefab.Register();
		EngineHost.RegisterScene("GamePlayScene", GamePlayScene.Create);
		// The menu lives in the game's scene, so "MenuScene" is the same scene.
		EngineHost.RegisterScene("MenuScene", GamePlayScene.Create);
		EngineHost.RegisterScene(CutSceneScene.Name, CutSceneScene.Build);
		EngineHost.RegisterScene(ShowcaseScene.Name, ShowcaseScene.Build);
		EngineHost.RegisterScene(ComponentsScene.Name, ComponentsScene.Build);
	}
}
