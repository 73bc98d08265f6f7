/*
 * Checks Controller's saved progress: points, levels and stats, unlocks, bosses and clans.
 * EngineTest gives each test an empty data folder; Restart resets the engine and points
 * persistentDataPath back at that same folder, so after it only what Controller wrote there
 * remains.
 */
using System;
using UnityEngine;
using Xunit;

// Saved progress through Controller and the stand-in's PlayerPrefs, each test in a fresh data folder.
public class ControllerTests : EngineTest
{
	// A restart of the game: the engine forgets everything and reads the saved prefs back from the folder.
	void Restart()
	{
		// The path is set again after the reset so the reloaded prefs come from the folder this
		// test wrote.
		EngineHost.Reset();
		Application.persistentDataPath = dataPath;
	}

	[Fact]
	public void PointsSetTheLevelAndSpendingKeepsIt()
	{
		Controller.UpdateCurrency(600);
		// 600 points is level 1, whose span runs from 0 to 1000.
		Assert.Equal(new[] { 1, 0, 1000 }, new[] { Controller.GetLevel(), Controller.GetCurrentLevelValue(), Controller.GetNextLevelValue() });

		Controller.UpdateCurrency(600);
		// A total of 1200 is level 2, spanning 1000 to 3000, with strength 110 and attack 25.
		Assert.Equal(new[] { 2, 1000, 3000 }, new[] { Controller.GetLevel(), Controller.GetCurrentLevelValue(), Controller.GetNextLevelValue() });
		Assert.Equal(new[] { 110, 25 }, new[] { Controller.GetStrength(), Controller.GetAttack() });

		// Spending lowers the balance from 1200 to 200, but the total stays 1200 and so does level
		// 2.
		Controller.UpdateCurrency(-1000);
		Assert.Equal(200, Controller.GetCurrency());
		Assert.Equal(1200, Controller.GetTotalCurrency());
		Assert.Equal(2, Controller.GetLevel());
	}

	[Fact]
	public void AnUnlockSurvivesARestart()
	{
		Controller.UnlockGem(GemType.kPink);
		Controller.MakeFamilyFriend(2);
		Controller.UpdateCurrency(3000);

		Restart();

		Assert.True(Controller.IsGemUnlocked(GemType.kPink));
		Assert.False(Controller.IsGemUnlocked(GemType.kRed));
		Assert.True(Controller.IsFamilyFriend(2));
		// A total of exactly 3000, the level 2 upper bound, already counts as level 3.
		Assert.Equal(3, Controller.GetLevel());
	}

	[Fact]
	public void AllMagicItemsOnlyWithTheLastOne()
	{
		foreach (BookType t in Enum.GetValues(typeof(BookType))) Controller.UnlockBook(t);
		foreach (PotionType t in Enum.GetValues(typeof(PotionType))) Controller.UnlockPotion(t);
		Controller.UnlockOtherMagicItem(OtherMagicItemType.kCauldronBlue);
		Controller.UnlockOtherMagicItem(OtherMagicItemType.kClawRed);
		Controller.UnlockOtherMagicItem(OtherMagicItemType.kFeatherGreen);
		Assert.False(Controller.AreAllMagicItemsCollected());

		// Every book and potion plus three other items is not enough; the last item unlocked here
		// completes the set.
		Controller.UnlockOtherMagicItem(OtherMagicItemType.kSeedsPurple);
		Assert.True(Controller.AreAllMagicItemsCollected());
	}

	[Fact]
	public void BossesDefeatedAndReset()
	{
		// The false argument records a normal kill; the super kills need the same bosses killed
		// with true.
		OfflineBossItem.KillBoss(BossType.kBoss1, false);
		OfflineBossItem.KillBoss(BossType.kBoss2, false);
		Assert.False(Controller.AreAllBossesDefeated());
		OfflineBossItem.KillBoss(BossType.kBoss3, false);
		Assert.True(Controller.AreAllBossesDefeated());
		Assert.False(Controller.AreAllSuperBossesDefeated());

		foreach (BossType t in new[] { BossType.kBoss1, BossType.kBoss2, BossType.kBoss3 }) OfflineBossItem.KillBoss(t, true);
		Assert.True(Controller.AreAllSuperBossesDefeated());

		Controller.ResetAllBosses();
		// The reset is written to the saved prefs, so after the restart nothing reads as defeated.
		Restart();
		Assert.False(Controller.AreAllBossesDefeated());
		Assert.False(Controller.AreAllSuperBossesDefeated());
		Assert.False(OfflineBossItem.IsBossKilled(BossType.kBoss1, false));
	}

	[Fact]
	public void EveryClanMustBeKilled()
	{
		// KillEnemyClan returns true only on the call that completes the set; killing clan 3 twice
		// does not, and the completing kill also marks kClan2 as killed.
		Assert.False(Controller.KillEnemyClan(1));
		Assert.False(Controller.KillEnemyClan(3));
		Assert.False(Controller.KillEnemyClan(3));
		Assert.False(Controller.AreAllEnemyClansDefeated());
		Assert.True(Controller.KillEnemyClan(2));
		Assert.True(Controller.AreAllEnemyClansDefeated());
		Assert.True(OfflineBossItem.IsBossKilled(BossType.kClan2, false));
	}
}
