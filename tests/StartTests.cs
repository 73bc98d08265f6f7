/*
 * Tests the start and the main menu. Saved name and points show on the main page after the scene
 * has loaded twice, and time is paused half a second in. An edited name is saved and a blank one
 * leaves it as it was. Page toggles switch the active page, and the full map exists only while the
 * map page is shown.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start and the main menu, through the scene the host builds and the host's commands.
public class StartTests : EngineTest
{

	static GameObject Page(string name)
	{
		return System.Array.Find(Object.FindObjectOfType<MenuUI>().GetComponentsInChildren<Transform>(true), t => t.name == name).gameObject;
	}

	[Fact]
	public void TheMenuShowsTheSavedProgressAndPausesHalfASecondIn()
	{
		PlayerPrefs.SetString("UserName", "Ann");
		Controller.UpdateCurrency(3500);
		// Worked: 3500 - 1000 = 2500, shown as "2,500" at level 3.
		Controller.UpdateCurrency(-1000);
		PlayerPrefs.Save();
		Application.persistentDataPath = dataPath;

		StartHost();

		MainPageUI page = Object.FindObjectOfType<MainPageUI>();
		Assert.Equal(new[] { "Ann", "3", "2,500" }, new[] { page.nameTextField.text, page.levelText.text, page.totalAdventurePointsText.text });
		Assert.Equal(2, Regex.Matches(output.ToString(), @"\[scene\] GamePlayScene").Count);
		// Time still runs right after the start; the pause comes only after the 0.5 s wait.
		Assert.Equal(1f, Time.timeScale);

		host.Run("wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Constants.GameState.kGameStatePaused, GameController.SharedController().GameState);
	}

	[Fact]
	public void AnEditedNameIsSavedAndABlankOneIsIgnored()
	{
		StartHost();
		host.Run("press MainPageUI.OnEndEditName Rex");
		// The blank edit is ignored, so the name stays "Rex".
		host.Run("press MainPageUI.OnEndEditName");
		host.Run("show");
		Assert.Contains("name Rex,", output.ToString());

		Application.persistentDataPath = dataPath;
		// Reading the name back through the data path shows it was saved, not only displayed.
		Assert.Equal("Rex", Controller.GetUserName());
	}

	[Fact]
	public void ThePageTogglesSwitchPagesAndTheMapPageShowsTheFullMap()
	{
		StartHost();
		host.Run("toggle toggle_map on");
		Assert.True(Page("page_map").activeSelf);
		Assert.False(Page("page_main").activeSelf);
		Assert.True(Object.FindObjectOfType<FullScreenMap>() != null);
		Assert.True(GameController.SharedController().ShowingMap);

		host.Run("toggle toggle_settings on");
		Assert.True(Page("page_settings").activeSelf);
		Assert.False(Page("page_map").activeSelf);
		// Leaving the map page removes the full-screen map and clears ShowingMap.
		Assert.Null(Object.FindObjectOfType<FullScreenMap>());
		Assert.False(GameController.SharedController().ShowingMap);
	}
}
