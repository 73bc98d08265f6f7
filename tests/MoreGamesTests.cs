/*
 * Checks the more-games page: the first start copies a bundled list into the data folder, and the
 * page builds one button per listed game. ButtonNames reads the buttons' labels; a missing or
 * unparsable list leaves no buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The more-games page, through the scene the host builds and the host's commands.
public class MoreGamesTests : EngineTest
{

	static string[] ButtonNames()
	{
		MoreGamesPage page = Object.FindObjectOfType<MoreGamesPage>();
		// Only active buttons count, in hierarchy order.
		return System.Array.ConvertAll(page.buttonsParent.GetComponentsInChildren<AppButton>(), b => b.nameText.text);
	}

	[Fact]
	public void TheFirstStartCopiesTheBundledListAndThePageShowsOneButtonPerGame()
	{
		StartHost();
		host.Run("toggle toggle_moregames on");

		Assert.Equal(new[] { "Turnip Lighthouse", "Marble Otter Rally", "Cobalt Kite Keeper" }, ButtonNames());
		Assert.True(File.Exists(Path.Combine(dataPath, "MoreGames.plist")));
		Assert.True(File.Exists(Path.Combine(dataPath, "MoreGames", "Marble Otter Rally.png")));

		host.Run("press AppButton.OnPressed Marble Otter Rally");
		Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.marbleotterrally", output.ToString());
	}

	[Theory]
	[InlineData("missing")]
	[InlineData("unreadable")]
	public void AMissingOrUnreadableListLeavesThePageEmpty(string how)
	{
		// Either keeps the first start from copying the bundled list.
		if (how == "missing") Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "MoreGames"));
		else File.WriteAllText(Path.Combine(Application.persistentDataPath, "MoreGames.plist"), "<plist><dict><key>data</key>");
		Hashtable plist = new Hashtable();
		// The written file is cut off and the missing one does not exist, so parsing fails either
		// way.
		Assert.False(PListManager.ParsePListFile(Path.Combine(Application.persistentDataPath, "MoreGames.plist"), ref plist));

		StartHost();
		host.Run("toggle toggle_moregames on");

		Assert.True(Object.FindObjectOfType<MoreGamesPage>() != null);
		Assert.Empty(ButtonNames());
	}

	[Fact]
	public void TheDownloaderOfAReloadLeavesTheFirstOneInPlace()
	{
		// The start loads the scene twice.
		StartHost();
		// StartHost loads the scene twice, yet exactly one downloader remains.
		Assert.Single(Object.FindObjectsOfType<MoreGamesDownloader>());
	}

	[Fact]
	public void TheGameOverMoreGamesButtonBringsThePageUpAfterTheReload()
	{
		StartHost();
		// Called directly rather than through a host press.
		Object.FindObjectOfType<MenuUI>().gameOverUI.OnShowMoreGamesPressed();
		host.Run("wait 0.1");

		// Once the reload is done the restart request is cleared and the toggle is on.
		Assert.Equal(RestartType.kNone, GameController.restartType);
		Assert.True(Object.FindObjectOfType<MenuUI>().moreGamesToggle.isOn);
		Assert.Equal(3, ButtonNames().Length);
	}
}
