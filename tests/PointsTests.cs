/*
 * Tests adventure points and levels, the 2x multiplier, the get-points shop and the game over
 * buttons, each run through the host's scene. Every fact starts the host, then drives the game
 * with host.Run commands or direct controller calls. It then checks UI texts, saved prefs or the
 * controllers' static state. The game over facts share GameOverThenPress, which shows the game
 * over items, presses one button and waits 0.1 s so the scene reload can run before the asserts.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Points and levels, the 2x boost, the shop and the game over screen, through the host's scene.
public class PointsTests : EngineTest
{

	/// <summary>
	/// Searches every child transform of the MenuUI, inactive ones too (the true argument), so a
	/// hidden page is still found; a name with no match makes Array.Find return null and the
	/// .gameObject access throws.
	/// </summary>
	static GameObject Find(string name)
	{
		return Array.Find(UnityEngine.Object.FindObjectOfType<MenuUI>().GetComponentsInChildren<Transform>(true), t => t.name == name).gameObject;
	}

	static string PointsCollected()
	{
		return UnityEngine.Object.FindObjectOfType<MenuUI>().gameUI.pointsCollectedUI.text;
	}

	[Fact]
	public void PointsAreDoubledWhileTheBoostRunsAndNotAfterItsExpiry()
	{
		StartHost();
		GameController gc = GameController.SharedController();
		Controller.UpdateCurrency(1000);
		gc.UpdateData(1000);
		GameUI gameUI = UnityEngine.Object.FindObjectOfType<MenuUI>().gameUI;
		// Worked: 1000 points give level 2 with "1000/3000" progress, and the level-up notice is
		// in the messages panel.
		Assert.Equal(new[] { "冒险点: 1000", "1000/3000", "2", "等级提升" },
			new[] { PointsCollected(), gameUI.currencyText.text, gameUI.levelTexts[0].text, gameUI.messagesPanel.messageText.text });

		PointsMultiplayerController.SetMultiplayer(2);
		// With the multiplier at 2, 100 earned adds 200: 1000 + 200 = 1200.
		gc.UpdateData(100);
		Assert.Equal("冒险点: 1200", PointsCollected());

		// Its minutes have passed.
		PlayerPrefs.SetString("PointsMultiplierExpiry", DateTime.Now.AddMinutes(-1).Ticks.ToString());
		// The expiry is kept as DateTime ticks in a string; with it one minute past, 100 earned
		// adds only 100: 1200 + 100 = 1300.
		gc.UpdateData(100);
		Assert.Equal("冒险点: 1300", PointsCollected());
	}

	[Fact]
	public void ARewardedVideoMadeAvailableGrantsTheBoostAndTheCountdown()
	{
		StartHost();
		// With no rewarded video available, accepting shows the no-video message and the
		// multiplier stays 1; the OK press closes that popup before the next try.
		host.Run("press MainPageUI.On2XPressed");
		host.Run("press TwoButtonPopup.OnYesPressed");
		Assert.Contains("Popup/MessageText: 没有可用的视频 / 请稍后再试。", output.ToString());
		Assert.Equal(1, PointsMultiplayerController.GetMultiplayer());
		host.Run("press Popup.OnOkPressed");

		AdManager.SetRewardedVideoAvailable(true);
		host.Run("press MainPageUI.On2XPressed");
		host.Run("press TwoButtonPopup.OnYesPressed");
		Assert.Contains("Popup/MessageText: 你已启用2倍冒险点", output.ToString());
		Assert.Equal(2, PointsMultiplayerController.GetMultiplayer());
		host.Run("press Popup.OnOkPressed");

		host.Run("press MainPageUI.On2XPressed");
		// A press while the boost runs shows the time left; the regex allows 29:50 to 29:59, so a
		// few seconds may pass between the grant and this press.
		Assert.Matches(new Regex(@"Popup/MessageText: 你得到了2倍的冒险点 /  / 29:5\d\n"), output.ToString());
	}

	[Fact]
	public void APaidPackGrantsItsPointsAndAnUnpaidOneNothing()
	{
		StartHost();
		host.Run("press MainPageUI.OnGetPointsPressed");
		host.Run("press GetPointsUI.OnPurchaseInApp2");
		host.Run("press GetPointsUI.OnPurchaseInAppSpecial");
		// Until the store answers paid, neither purchase changes anything: no currency, no pro
		// version and no fireball charge.
		Assert.Equal(0, Controller.GetCurrency());
		Assert.False(Controller.isProVersion);
		Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kFireball));

		Store.SetAnswersPaid(true);
		host.Run("press GetPointsUI.OnPurchaseInApp2");
		// Pack 2 adds 200000, and the page shows it with a thousands separator.
		Assert.Equal(200000, Controller.GetCurrency());
		Assert.Contains("page_getpoints/PointsText: 200,000", output.ToString());

		host.Run("press GetPointsUI.OnPurchaseInAppSpecial");
		// The special pack leaves the currency at 200000 and instead sets pro, saves RemoveAds as
		// 1 and gives one charge of every magic type.
		Assert.Equal(200000, Controller.GetCurrency());
		Assert.True(Controller.isProVersion);
		Assert.Equal(1, KTPlayerPrefs.GetInt("RemoveAds"));
		foreach (Constants.MagicType magic in Enum.GetValues(typeof(Constants.MagicType)))
			Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(magic));
	}

	// The game's end shows the game over screen; a button there restarts, and the reload acts on it once.
	void GameOverThenPress(string handler)
	{
		GameController.SharedController().uiController.ShowGameOverItems();
		host.Run("press " + handler);
		host.Run("wait 0.1");
	}

	[Fact]
	public void MoreGamesOpensThatPageAfterTheReloadOnce()
	{
		StartHost();
		GameOverThenPress("GameOverUI.OnShowMoreGamesPressed");
		Assert.True(Find("page_moregames").activeSelf);
		Assert.False(Find("page_main").activeSelf);
		// The more-games page is open and the restart type is kNone again, so the reload acted on
		// the request once.
		Assert.Equal(RestartType.kNone, GameController.restartType);

		// A later restart from that page goes back to the main page after its own reload.
		GameController.SharedController().RestartPressed();
		host.Run("wait 0.1");
		Assert.True(Find("page_main").activeSelf);
		Assert.False(Find("page_moregames").activeSelf);
	}

	[Fact]
	public void ExitGoesBackToTheMenu()
	{
		StartHost();
		GameOverThenPress("GameOverUI.OnExitPressed");
		// The start loads the scene twice (MainPageUI's first reload), the exit once more.
		Assert.Equal(3, Regex.Matches(output.ToString(), @"\[scene\] GamePlayScene").Count);
		Assert.True(Find("page_main").activeSelf);
		Assert.False(GameController.SharedController().gameUI.activeSelf);
		Assert.Equal(Constants.GameState.kGameStateNotStarted, GameController.SharedController().GameState);
	}

	[Fact]
	public void ARestartStartsANewOfflineGameAfterTheReload()
	{
		StartHost();
		GameOverThenPress("GameOverUI.OnRestartPressed");
		// The restart reloads the scene once more, like the exit, and then starts a game with a
		// player, the game UI shown and the menu hidden.
		Assert.Equal(3, Regex.Matches(output.ToString(), @"\[scene\] GamePlayScene").Count);
		GameController gc = GameController.SharedController();
		Assert.True(gc.isGameStarted);
		Assert.True(gc.player != null);
		Assert.True(gc.gameUI.activeSelf);
		Assert.False(gc.menuUI.activeSelf);
		Assert.False(Controller.isBattlesMode);
	}

	[Fact]
	public void ABattlesRestartStartsTheBattleLevelAfterTheReload()
	{
		StartHost();
		Controller.isBattlesMode = true;
		GameOverThenPress("GameOverUI.OnRestartPressed");
		// One restart is counted in the saved RestartCount.
		Assert.Equal(1, KTPlayerPrefs.GetInt("RestartCount"));
		// Acted on once: the battle's clock runs and the type is cleared.
		Assert.Equal(RestartType.kNone, GameController.restartType);
		Assert.True(GameController.SharedController().uiController.uIHandler.gameUI.timeText.gameObject.activeInHierarchy);
	}
}
