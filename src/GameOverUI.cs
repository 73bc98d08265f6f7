/*
 * Handles the game-over panel's buttons: each press stores a RestartType on GameController before
 * calling its RestartPressed, which reads that choice. The reset-bosses button instead clears all
 * bosses, hides itself and unlocks the spider boss again.
 */
using UnityEngine;
using Photon;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverUI : BaseUIPanel
{
	

	public void OnShowMoreGamesPressed()
	{
		PlayButtonClickSound();
		GameController.restartType = RestartType.kMoreGames;
		GameController.SharedController().RestartPressed();

	}

	public void OnRestartPressed(string eventName)
	{
		PlayButtonClickSound();
		Controller.UpdateRestartCount ( );
		GameController.restartType = RestartType.kOffline;
		// Battles mode overrides the offline default set just above, and the restart count is
		// updated first.
		if (Controller.isBattlesMode) {
			GameController.restartType = RestartType.kBattles;
		}

		GameController.SharedController().RestartPressed();
	}
		
	public void OnRemoveAdsPressed()
	{
	}
		
	public void OnExitPressed()
	{
		PlayButtonClickSound();
		GameController.restartType = RestartType.kNone;
		GameController.SharedController().RestartPressed();
	}
	public void OnResetBossesPressed(GameObject button)
	{
		Controller.ResetAllBosses();
		button.SetActive(false);
		PlayButtonClickSound();
		Controller.SetUnlockBoss(Constants.EnemyBossType.kBossSpider);
	}

}
