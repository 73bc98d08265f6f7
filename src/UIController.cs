using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The game's entry to its UI: forwards each request to the menu or game panel that shows it.
public class UIController : MonoBehaviour
{
	public UIHandler uIHandler;

	public ChatUIPanel chatPanel { get { return uIHandler.gameUI.chatPanel; } }
	public KTSlider healthSlider { get { return uIHandler.gameUI.healthSlider; } }

	UIMessagesPanel Messages { get { return uIHandler.gameUI.messagesPanel; } }

	// Nothing else calls the panels' Init, so they run once when the scene starts, and the menu
	// pages then show the saved values (the settings page's must be shown before it saves them).
	void Start()
	{
		uIHandler.gameUI.Init();
		uIHandler.menuUI.Init();
		uIHandler.menuUI.UpdateUI();
	}

	public void UpdateMenuUI()
	{
		uIHandler.menuUI.UpdateUI();
	}

	public void UpdateGameUI()
	{
		uIHandler.gameUI.UpdateUI();
	}

	// The game panel comes with its mini map, as when the menu starts or closes a game.
	public void EnableGameUI()
	{
		uIHandler.gameUI.gameObject.SetActive(true);
		uIHandler.gameUI.inGameMiniMapCanvasObj.SetActive(true);
	}

	public void DisableMenuUI()
	{
		uIHandler.menuUI.menuAObj.SetActive(false);
		uIHandler.menuUI.gameObject.SetActive(false);
	}

	public void HidePopup()
	{
		uIHandler.menuUI.HidePopup();
	}

	public void ShowGameOverItems()
	{
		uIHandler.menuUI.ShowGameOver();
	}

	// The sound settings on the settings page are saved and applied to every source.
	public void PersistSoundValues()
	{
		uIHandler.menuUI.settingsUI.SetValues();
		GameController.SharedController().soundManager.ApplyVolume();
	}

	public void UpdateGameplayLevel()
	{
		uIHandler.gameUI.UpdateGamePlayLevel();
	}

	public void UpdateGameplayCurrencyText(int collectedCurrency)
	{
		uIHandler.gameUI.UpdateGameplayCurrencyText(collectedCurrency);
	}

	public void SetupScoreText()
	{
		uIHandler.gameUI.SetupScoreText();
	}

	public void UpdateScore(int score)
	{
		uIHandler.gameUI.UpdateScore(score);
	}

	public void SetupChatItems(bool isChatAvailable)
	{
		uIHandler.gameUI.SetupChatItems(isChatAvailable);
	}

	public void InitializeHealth(int health)
	{
		uIHandler.gameUI.InitializeHealth(health);
	}

	public bool ReduceHealth(int decValue)
	{
		return uIHandler.gameUI.ReduceHealth(decValue);
	}

	public void HealPlayerHealth(float healVal)
	{
		uIHandler.gameUI.HealPlayerHealth(healVal);
	}

	public void RefillHealth()
	{
		uIHandler.gameUI.RefillHealth();
	}

	public void RefillWater()
	{
		uIHandler.gameUI.RefillWater();
	}

	public void RefillHunger()
	{
		uIHandler.gameUI.RefillHunger();
	}

	public void RefillStamina()
	{
		uIHandler.gameUI.RefillStamina();
	}

	public bool DepleteStaminaBar()
	{
		return uIHandler.gameUI.DepleteStaminaBar();
	}

	public void ShowDrinkButton(bool show)
	{
		uIHandler.gameUI.ShowDrinkButton(show);
	}

	public void ShowEatButton(bool show)
	{
		uIHandler.gameUI.ShowEatButton(show);
	}

	public void ShowPickUpButton(bool show)
	{
		uIHandler.gameUI.ShowPickUpButton(show);
	}

	public void ShowDropDownButton(bool show)
	{
		uIHandler.gameUI.ShowDropDownButton(show);
	}

	public void EnemyEatReleased()
	{
		uIHandler.gameUI.EatButtonReleased();
	}

	public void EnableCallButton()
	{
		uIHandler.gameUI.EnableCallButton();
	}

	public void DisableCallButton()
	{
		uIHandler.gameUI.DisableCallButton();
	}

	public void EnableGameQuitButton()
	{
		uIHandler.gameUI.EnableGameQuitButton();
	}

	public void DisableGameQuitButton()
	{
		uIHandler.gameUI.DisableGameQuitButton();
	}

	public void SetMessageText(string text)
	{
		Messages.messageText.text = text;
	}

	public void ShowMessageText()
	{
		Messages.messageText.gameObject.SetActive(true);
	}

	public void HideMessageText()
	{
		Messages.messageText.gameObject.SetActive(false);
	}

	public void SetHelpText(string text)
	{
		Messages.helpText.text = text;
	}

	public void ShowHelpText()
	{
		Messages.helpText.gameObject.SetActive(true);
	}

	public void HideHelpText()
	{
		Messages.helpText.gameObject.SetActive(false);
	}

	public void HideInstructionsText()
	{
		Messages.instructionsText.gameObject.SetActive(false);
	}

	public void HideAdText()
	{
		Messages.adText.gameObject.SetActive(false);
	}

	// The kill board of an online match, one line per player (by unique id), most kills first.
	class PlayerScore
	{
		public string name;
		public int kills;
		public string uniqueId;
	}

	readonly List<PlayerScore> playerScores = new List<PlayerScore>();

	public void AddPlayerScore(string playerName, int kills, string uniqueId)
	{
		PlayerScore score = playerScores.Find(s => s.uniqueId == uniqueId);
		if (score == null)
		{
			score = new PlayerScore { uniqueId = uniqueId };
			playerScores.Add(score);
		}
		score.name = playerName;
		score.kills = kills;
		ShowPlayerScores();
	}

	public void RemovePlayerScore(string uniqueId)
	{
		playerScores.RemoveAll(s => s.uniqueId == uniqueId);
		ShowPlayerScores();
	}

	// The player with the most kills (the first to reach them on a tie); null while the board is empty.
	public string GetWinnerPlayerName()
	{
		PlayerScore winner = playerScores.OrderByDescending(s => s.kills).FirstOrDefault();
		return winner != null ? winner.name : null;
	}

	void ShowPlayerScores()
	{
		uIHandler.gameUI.leaderboardText.text = string.Join("\n", playerScores.OrderByDescending(s => s.kills).Select(s => s.name + ": " + s.kills));
	}
}
