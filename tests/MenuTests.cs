/*
 * Checks the menus by starting the host, pressing through them with host commands and reading UI
 * or saved values afterwards.
 */
using UnityEngine;
using Xunit;

// The menus: the character editor, the map opened from the game, the upgrades page.
public class MenuTests : EngineTest
{
	void Run(params string[] lines)
	{
		foreach (string line in lines) host.Run(line);
	}

	void StartOffline()
	{
		// Unlike other suites, this sets no saved start count and waits only two seconds after
		// starting.
		Run("wait 1", "press MainPageUI.OnOfflineGamePressed", "press MainPageUI.OnStartOfflineGamePressed", "wait 2");
	}

	[Fact]
	public void TheEditorsChoiceIsSavedAndWornInTheNextGame()
	{
		StartHost();
		Run("press MainPageUI.OnEditorPressed", "press CharacterEditor.OnSkinPressed 2", "press CharacterEditor.OnTatooPressed 3", "press CharacterEditor.OnClosePressed");
		StartOffline();
		host.Run("show");
		Assert.Contains("player wears skin Skin2, tattoo Tatoo3", output.ToString());
		// Saved values are read from the test's own data folder.
		Application.persistentDataPath = dataPath;
		// The buttons pressed were 2 and 3; the saved indices are one lower.
		Assert.Equal(new[] { 1, 2 }, new[] { Controller.GetTextureIndex(0), Controller.GetTatooIndex(0) });
	}

	[Fact]
	public void TheMapOpenedFromTheGameClosesBackToTheGame()
	{
		StartHost();
		StartOffline();
		GameController gc = GameController.SharedController();
		host.Run("press GameController.MapPressed");
		Assert.True(gc.fullMiniMap.activeInHierarchy);
		host.Run("press MenuUI.OnClosePressed");
		Assert.False(gc.fullMiniMap.activeInHierarchy);
		Assert.True(gc.gameUI.activeSelf && gc.miniMap.activeInHierarchy);
	}

	[Fact]
	public void TheUpgradesPageShowsALevelUpFromTheGame()
	{
		StartHost();
		StartOffline();
		// Both the saved currency and the running game receive 1000 before the upgrades page
		// opens.
		Controller.UpdateCurrency(1000);
		GameController.SharedController().UpdateData(1000);
		Run("press GameUI.OnMenuPressed", "toggle toggle_upgrades on");
		UpgradesUI page = Object.FindObjectOfType<UpgradesUI>();
		Assert.Equal(new[] { "2", "110", "25" }, new[] { page.levelText.text, page.strengthText.text, page.attackText.text });
	}
}
