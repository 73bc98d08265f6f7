using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The offline adventure's enemies, fighting, meters and death, through the scene the host builds and
// the host's commands. The scene's two raptors by the spawn points wake once the camera has flown in.
public class EnemyTests : EngineTest
{

	GameController Game { get { return GameController.SharedController(); } }
	KTSlider Health { get { return Game.uiController.uIHandler.gameUI.healthSlider; } }

	// The two raptors by the spawn points (collider-trigger enemies), not the generator's.
	Enemy[] Raptors { get { return Object.FindObjectsOfType<Enemy>().Where(e => e.name == "Raptor" && e.isColliderTriggerEnemy).ToArray(); } }

	// Runs the game until the scene's raptors bite (they are about 40 away from the spawn).
	void WaitForBites()
	{
		for (int i = 0; i < 40 && !Raptors.All(r => r.State == Constants.EnemyState.kEnemyAttacking); i++)
			host.Run("wait 0.5");
	}

	void StartOffline()
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
	}

	[Fact]
	public void AProvokedEnemyChasesAndBitesThePlayer()
	{
		StartOffline();
		Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.transform.parent == Game.enemyGenerator.transform);
		Assert.Equal(2, Raptors.Length);
		Assert.All(Raptors, r => Assert.True(r.IsIdle()));

		host.Run("wait 10");
		Assert.All(Raptors, r => Assert.True(r.IsProvoked()));
		WaitForBites();
		host.Run("wait 1");
		Assert.All(Raptors, r => Assert.Equal(Constants.EnemyState.kEnemyAttacking, r.State));
		// Each bite takes half the raptor's damage: 8, raised by half on its Init, is 12.
		Assert.All(Raptors, r => Assert.Equal(12, r.damageValue));
		Assert.True(Health.CurrentValue < 100f);
		Assert.Equal(0f, (100f - Health.CurrentValue) % 6f);

		// A pooled enemy set up again keeps its damage.
		Enemy raptor = Raptors[0];
		raptor.Reset();
		raptor.Init();
		Assert.Equal(12, raptor.damageValue);
	}

	[Fact]
	public void AnAttackThatKillsGivesItsRewardAndFillsTheLevelBar()
	{
		StartOffline();
		host.Run("wait 6");
		// Nothing in reach: nobody is hurt.
		Enemy[] all = Object.FindObjectsOfType<Enemy>();
		int[] before = all.Select(e => e.health).ToArray();
		host.Run("press GameUI.OnAttackPressed");
		Assert.Equal(before, all.Select(e => e.health).ToArray());

		WaitForBites();
		int pointsBefore = Controller.GetCurrency();
		host.Run("press GameUI.OnAttackPressed");
		Assert.All(Raptors, r => Assert.Equal(r.maxHealth - 20, r.health));
		host.Run("wait 1");
		host.Run("press GameUI.OnAttackPressed");
		host.Run("wait 1");
		host.Run("press GameUI.OnAttackPressed");

		Enemy[] dead = Raptors.Where(r => r.State == Constants.EnemyState.kEnemyDead).ToArray();
		Assert.Equal(2, dead.Length);
		Assert.All(dead, r => Assert.Equal("EatEnemy", r.tag));
		Assert.Equal(pointsBefore + dead.Sum(r => r.rewardValue), Controller.GetCurrency());
		float level = (float)(Controller.GetTotalCurrency() - Controller.GetCurrentLevelValue()) / (Controller.GetNextLevelValue() - Controller.GetCurrentLevelValue());
		Assert.True(level > 0f);
		Assert.Equal(level, Game.uiController.uIHandler.gameUI.levelProgressSlider.fillAmount, 3);
		Assert.Equal(100f, Health.CurrentValue);

		// The attack animation's end frees the player.
		Assert.Equal(Constants.PlayerState.kPlayerAttacking, Game.player.State);
		host.Run("wait 1");
		Assert.Equal(Constants.PlayerState.kPlayerIdle, Game.player.State);
	}

	[Fact]
	public void DeathShowsTheGameOverItemsThreeSecondsLater()
	{
		StartOffline();
		for (int i = 0; i < 80 && Game.player.State != Constants.PlayerState.kPlayerDead; i++)
			host.Run("wait 0.5");
		Assert.Equal(Constants.PlayerState.kPlayerDead, Game.player.State);
		Assert.Equal(0f, Health.CurrentValue);
		Assert.Contains("能量不足", output.ToString());

		// The ragdoll takes over at the death animation's end; the enemies let go.
		host.Run("wait 2");
		Assert.True(Game.player.ragdollSwitcher.GetComponent<Collider>().enabled);
		Assert.All(Raptors, r => Assert.Equal(Constants.EnemyState.kEnemyIdle, r.State));
		Assert.False(Game.gameOverUITransform.gameObject.activeSelf);

		host.Run("wait 1");
		Assert.True(Game.gameOverUITransform.gameObject.activeSelf);
		Assert.Equal(Constants.GameState.kGameStateEnded, Game.GameState);
	}
}
