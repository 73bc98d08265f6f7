/*
 * Plays the cut scene's chapters through the host's scene and checks captions, actors, the end
 * popup and the switch to GamePlayScene. The constructor registers the cut scene and a
 * GamePlayScene whose builder only makes an empty GamePlay object, so the switch shows in the
 * active scene's name. It sets mainCharacter to "T-Rex", the name the captions show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The cut scene's chapters, played through the host's scene.
public class CutSceneTests : EngineTest
{
	public CutSceneTests()
	{
		EngineHost.RegisterScene(CutSceneScene.Name, CutSceneScene.Build);
		EngineHost.RegisterScene("GamePlayScene", () => new GameObject("GamePlay"));
		Controller.mainCharacter = "T-Rex";
	}

	[Fact]
	public void ChapterShowsItsCaptionsInOrderThenTheShareEndLoadsGamePlayScene()
	{
		// Story number 1 picks the chapter played; the scene resets it to 0 once done.
		Controller.cutSceneStoryNumber = 1;
		SceneManager.LoadScene(CutSceneScene.Name);
		EngineHost.RunFrame();
		var controller = Object.FindObjectOfType<CutSceneController>();
		var hero = GameObject.Find("Hero").transform;
		var fairy = GameObject.Find("Fairy").transform;
		var thief = GameObject.Find("Thief").transform;
		Assert.False(GameObject.Find("Family"));

		var captions = new List<string>();
		for (int i = 0; i < 350; i++)
		{
			EngineHost.RunFrame();
			string text = controller.messageText.text;
			// Empty text is skipped and a caption shown for many frames is added once.
			if (text != "" && (captions.Count == 0 || captions[captions.Count - 1] != text)) captions.Add(text);
			if (i == 50)
			{
				// One after another: the hero walks first.
				Assert.True(hero.position.z > 0.9f);
				Assert.Equal(0f, fairy.position.z);
				Assert.Equal(0f, thief.position.z);
			}
		}
		Assert.Equal(new[] { "T-Rex 在山谷里醒来，蛋不见了。", "仙女说：T-Rex，去找回你的蛋吧！" }, captions);
		Assert.Equal("第一章：失窃的蛋", controller.messageMiddleText.text);
		Assert.Equal(2f, hero.position.z, 1);
		Assert.Equal(1f, fairy.position.z, 1);
		Assert.Equal(1.5f, thief.position.z, 1);

		var popup = controller.popup;
		Assert.True(popup.gameObject.activeSelf);
		popup.OnNoPressed();
		// Pressing No changes the scene between 0.9 s and 1.1 s later.
		EngineHost.Run(0.9f);
		Assert.Equal(CutSceneScene.Name, SceneManager.GetActiveScene().name);
		EngineHost.Run(0.2f);
		Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
		Assert.Equal(0, Controller.cutSceneStoryNumber);
	}

	[Fact]
	public void ChapterNoGroupHasLoadsGamePlaySceneAtOnce()
	{
		// Chapter 7 has no group: the number is cleared on the first frame and the scene switches
		// on the next.
		Controller.cutSceneStoryNumber = 7;
		SceneManager.LoadScene(CutSceneScene.Name);
		EngineHost.RunFrame();
		Assert.Equal(0, Controller.cutSceneStoryNumber);
		EngineHost.RunFrame();
		Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
	}
}
