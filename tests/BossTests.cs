/*
 * Drives offline boss stages and battles through host commands and then checks the scene's enemies
 * by name. Stage kills are recorded with OfflineBossItem.KillBoss before a start, so each start
 * shows which stage is placed next. In-game kills use Enemy.ApplyDamage with damage large enough
 * to kill. Every test begins with Load, which sets a pref before StartHost so the host starts with
 * it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Bosses, enemy clans and battles, through the host's scene (host/BossScene.cs) and commands. Kills go
// through the game's own kill path (Enemy.ApplyDamage, as a bite that kills).
public class BossTests : EngineTest
{

	/// <summary>
	/// The first stage's bosses; killing them again with isSuper true records the third, super
	/// stage.
	/// </summary>
	static readonly BossType[] Bosses = { BossType.kBoss1, BossType.kBoss2, BossType.kBoss3 };
	static readonly BossType[] Clans = { BossType.kClan1, BossType.kClan2, BossType.kClan3 };

	GameController Game { get { return GameController.SharedController(); } }

	/// <summary>
	/// Must run before StartOffline, because placement is decided when the start happens.
	/// </summary>
	static void Kill(BossType[] types, bool isSuper)
	{
		foreach (BossType type in types) OfflineBossItem.KillBoss(type, isSuper);
	}

	/// <summary>
	/// The pref is written before StartHost so the started game reads it; the second of waiting
	/// lets the menu settle.
	/// </summary>
	void Load()
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		StartHost();
		host.Run("wait 1");
	}

	/// <summary>
	/// The two menu presses must come in this order: the offline page first, then its start button.
	/// </summary>
	void StartOffline()
	{
		Load();
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 1");
	}

	// The bosses and clan bosses standing alive (not their helpers), by name.
	static string[] Placed()
	{
		// Only enemies with a GiantBossKill count, so helpers and crocodiles are left out. Names
		// are sorted so that comparisons do not depend on scene order.
		return Object.FindObjectsOfType<Enemy>().Where(e => e.GetComponent<GiantBossKill>() && e.State != Constants.EnemyState.kEnemyDead)
			.Select(e => e.name).OrderBy(n => n).ToArray();
	}

	static void KillPlaced(string name)
	{
		// Hits every enemy with that name, so one call clears all three "Boss(Clone)" of a stage.
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>().Where(e => e.name == name))
			e.ApplyDamage(100000, -1);
	}

	[Theory]
	[InlineData(0, "Boss(Clone) Boss(Clone) Boss(Clone)")]
	[InlineData(1, "ClanBoss1(Clone) ClanBoss2(Clone) ClanBoss3(Clone)")]
	[InlineData(2, "SuperBoss(Clone) SuperBoss(Clone) SuperBoss(Clone)")]
	[InlineData(3, "")]
	public void AStartPlacesTheFirstStageNotClearedWithHelpers(int clearedStages, string placed)
	{
		// Each cleared stage adds a kill call. For example, clearedStages 2 kills Bosses and
		// Clans, so the super stage is placed with 9 helpers.
		if (clearedStages > 0) Kill(Bosses, false);
		if (clearedStages > 1) Kill(Clans, false);
		if (clearedStages > 2) Kill(Bosses, true);
		StartOffline();
		Assert.Equal(placed, string.Join(" ", Placed()));
		int helpers = Object.FindObjectsOfType<Enemy>().Count(e => e.name == "BossHelper(Clone)");
		// The expected helper count, indexed by clearedStages.
		Assert.Equal(new[] { 6, 6, 9, 0 }[clearedStages], helpers);
		// The water enemies come every time.
		Assert.Equal(2, Object.FindObjectsOfType<Enemy>().Count(e => e.name.StartsWith("Crocodile")));
	}

	[Fact]
	public void OnlyTheBossesNotYetKilledComeBack()
	{
		// Only kBoss2 is recorded, so two of the first three bosses remain.
		OfflineBossItem.KillBoss(BossType.kBoss2, false);
		StartOffline();
		Assert.Equal(2, Placed().Length);
		Assert.DoesNotContain(Object.FindObjectsOfType<GiantBossKill>(), k => k.bossType == BossType.kBoss2);
	}

	[Fact]
	public void KillingEachStagePlacesTheNextAndARestartPlacesTheStageNotCleared()
	{
		StartOffline();
		KillPlaced("Boss(Clone)");
		// The short wait gives the stage's kill message time to reach output.
		host.Run("wait 0.1");
		Assert.Contains("杀了所有的对手 / 准备好对付部族敌人了吗", output.ToString());
		Assert.Equal(new[] { "ClanBoss1(Clone)", "ClanBoss2(Clone)", "ClanBoss3(Clone)" }, Placed());
		Assert.True(Controller.AreAllBossesDefeated());
		Assert.Equal(1, KTPlayerPrefs.GetInt("UnlockBoss_kBossSpider"));

		KillPlaced("ClanBoss1(Clone)");
		KillPlaced("ClanBoss2(Clone)");
		Assert.Equal(new[] { "ClanBoss3(Clone)" }, Placed());

		// A restart now places the clan still standing.
		Game.uiController.ShowGameOverItems();
		host.Run("press GameOverUI.OnRestartPressed");
		host.Run("wait 1");
		Assert.Equal(new[] { "ClanBoss3(Clone)" }, Placed());

		KillPlaced("ClanBoss3(Clone)");
		host.Run("wait 0.1");
		Assert.Contains("杀死了所有的部族敌人 / Get准备好迎接超级老板了吗", output.ToString());
		Assert.Equal(3, Placed().Count(n => n == "SuperBoss(Clone)"));

		KillPlaced("SuperBoss(Clone)");
		host.Run("wait 0.1");
		Assert.Contains("杀了所有的超级老板！", output.ToString());
		Assert.True(Controller.AreAllSuperBossesDefeated());
	}

	[Fact]
	public void AClanBossRecordsItsClanThroughEnemyAndIsHiddenOnceItIsKilled()
	{
		Kill(Bosses, false);
		StartOffline();
		Enemy clan = Object.FindObjectsOfType<Enemy>().First(e => e.name == "ClanBoss2(Clone)");
		// Without the stage's own record (GiantBossKill), the clan boss alone records the kill.
		Object.DestroyImmediate(clan.GetComponent<GiantBossKill>());
		clan.ApplyDamage(100000, -1);
		host.Run("wait 0.1");
		Assert.Contains("族长被打败了！", output.ToString());
		Assert.True(Controller.IsEnemyClanKilled(2));
		Assert.False(Controller.IsEnemyClanKilled(1));
		// Running Init again on the killed clan boss must leave its object inactive.
		clan.Init();
		Assert.False(clan.gameObject.activeSelf);
	}

	[Fact]
	public void TheGameOverScreenOffersResetBossesWhenAllAreDefeatedAndResetBringsTheFirstBossesBack()
	{
		StartOffline();
		// The reset button stays hidden while any stage is still uncleared.
		Assert.False(Game.resetBossesRectTransform.gameObject.activeInHierarchy);

		Kill(Bosses, false);
		Kill(Clans, false);
		Kill(Bosses, true);
		// After all three stages are recorded, a restart followed by a new game-over screen lets
		// the reset button appear.
		Game.RestartPressed();
		host.Run("wait 1");
		Game.uiController.ShowGameOverItems();
		host.Run("press GameOverUI.OnResetBossesPressed");
		Assert.False(Game.resetBossesRectTransform.gameObject.activeInHierarchy);
		Assert.False(Controller.AreAllBossesDefeated());
		Assert.Equal(1, KTPlayerPrefs.GetInt("UnlockBoss_kBossSpider"));

		host.Run("press GameOverUI.OnRestartPressed");
		host.Run("wait 1");
		Assert.Equal(new[] { "Boss(Clone)", "Boss(Clone)", "Boss(Clone)" }, Placed());
	}

	[Fact]
	public void ABossPlacedAtTheStartChasesAPlayerWhoComesNear()
	{
		StartOffline();
		Enemy boss = Object.FindObjectsOfType<Enemy>().First(e => e.name == "Boss(Clone)");
		Vector3 place = boss.transform.position;
		// The boss gets nine seconds to settle, then four seconds of joystick pushing moves the
		// player toward it. The boss must end up more than 5 units from its first place.
		host.Run("wait 9");
		host.Run("joystick 0 1");
		host.Run("wait 4");
		host.Run("joystick release");
		host.Run("wait 2");
		Assert.True(Vector3.Distance(place, boss.transform.position) > 5f);
	}

	// The battle's opponents (its clock starts with them).
	static Enemy[] Opponents()
	{
		return Object.FindObjectsOfType<Enemy>().Where(e => e.name == "BattleRaptor(Clone)").ToArray();
	}

	void StartBattle()
	{
		Load();
		host.Run("press MainPageUI.OnBattlePressed");
		host.Run("press MainPageUI.OnStartBattlesGamePressed");
	}

	[Fact]
	public void ThreeKillsWinABattleAndItsRestartPlaysTheLevelAgain()
	{
		StartBattle();
		UnityEngine.UI.Text time = Game.uiController.uIHandler.gameUI.timeText;
		Assert.True(time.gameObject.activeInHierarchy);
		host.Run("wait 5");
		// The clock starts at two minutes, so five seconds later it reads 1:55.
		Assert.Equal("1:55", time.text);
		Assert.Equal(3, Opponents().Length);
		Assert.Empty(Placed());

		foreach (Enemy e in Opponents()) e.ApplyDamage(100000, -1);
		host.Run("wait 5");
		Assert.Equal(Constants.GameState.kGameStateEnded, Game.GameState);
		// The clock stopped with the win.
		Assert.Equal("1:55", time.text);
		Assert.True(Game.gameOverUITransform.gameObject.activeInHierarchy);

		host.Run("press GameOverUI.OnRestartPressed");
		host.Run("wait 1");
		Assert.True(Controller.isBattlesMode);
		Assert.Equal(3, Opponents().Length);
		// Only the prefix is checked, since the restarted clock has already run for about a
		// second.
		Assert.StartsWith("1:5", Game.uiController.uIHandler.gameUI.timeText.text);
	}

	[Fact]
	public void ABattleHoldsOnlyItsOwnOpponents()
	{
		StartBattle();
		host.Run("wait 16");
		// Only its three opponents come for the player.
		Assert.Equal(Enumerable.Repeat("BattleRaptor(Clone)", 3), Object.FindObjectsOfType<Enemy>().Where(e => e.IsProvoked()).Select(e => e.name));
	}

	[Theory]
	[InlineData(true, "你被打败了！！", "BattleLost")]
	[InlineData(false, "对不起，你没时间了", "BattleOutOfTime")]
	public void ABattleLostByDeathOrTimeShowsItsMessageAndGoesBackToTheMenu(bool killed, string message, string sound)
	{
		StartBattle();
		// Every enemy is taken away so the clock alone decides, unless the player is killed.
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) Object.Destroy(e.gameObject);
		if (killed)
		{
			KTSlider health = Game.uiController.uIHandler.gameUI.healthSlider;
			// Taking away the slider's whole current value brings health to zero.
			health.DecrementSliderValue(health.CurrentValue);
		}
		else
		{
			// After 119 seconds one second remains; the next second runs the clock out.
			host.Run("wait 119");
			Assert.Equal("0:01", Game.uiController.uIHandler.gameUI.timeText.text);
			host.Run("wait 1");
		}
		host.Run("wait 0.1");
		Assert.Contains(message, output.ToString());
		AudioSource source = Object.FindObjectOfType<BattlesController>().GetComponent<AudioSource>();
		Assert.Equal(sound, source.clip.name);

		// Three more seconds return the game to the menu with the battle's opponents gone.
		host.Run("wait 3");
		Assert.True(Game.menuUI.activeSelf);
		Assert.False(Game.gameUI.activeSelf);
		Assert.Empty(Opponents());
	}
}
