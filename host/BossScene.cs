using UnityEngine;
using static Build;

// The bosses, the enemy clans and the battles (issue "Bosses and clans"): BossAndClanController's
// data, its spawn points and prefabs, and the BattlesController's level and points.
// - Three boss spawn points 100 ahead of the player's spawn row, beyond the area where enemies
//   wake (60): each stage places its boss there with helpers: primary bosses (kBoss1..3, two
//   raptor helpers), then the clans (kClan1..3, a clan boss and two raptors), then the super bosses
//   (kBoss1..3 again, three raptors).
// - Two water points on the lake's east side: a crocodile each. (The clan's family member is
//   FamilyScene's.)
// - Battles: three raptors of level 0 (the battles' last level) 25 ahead of the spawn row; the clock
//   gives 2 minutes.
public static class BossScene
{
	public static void Place(GameController gc)
	{
		BossAndClanController bossAndClan = gc.bossAndClanController;
		for (int i = 0; i < 3; i++)
			At("BossSpawnPoint" + (i + 1), new Vector3(i * 40 - 40, 0, 120), bossAndClan.spawnPointsParent);

		EngineHost.BeginAssets();
		Enemy helper = Prefab("BossHelper", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, true);
		Enemy boss = Prefab("Boss", new Vector3(2f, 3.5f, 4f), 160, 500, 12, true);
		boss.gameObject.AddComponent<EnemyBoss>().bossType = Constants.EnemyBossType.kBossSpider;
		Enemy superBoss = Prefab("SuperBoss", new Vector3(3f, 5f, 6f), 300, 1500, 20, true);
		EnemyBoss super = superBoss.gameObject.AddComponent<EnemyBoss>();
		super.bossType = Constants.EnemyBossType.kBossSpider;
		super.bossCategory = Constants.BossCategory.kBossSuper;
		Enemy[] clanBosses = new Enemy[3];
		for (int i = 0; i < 3; i++)
		{
			clanBosses[i] = Prefab("ClanBoss" + (i + 1), new Vector3(1.6f, 2.6f, 3f), 100, 800, 10, true);
			clanBosses[i].gameObject.AddComponent<EnemyClanBoss>().clanNumber = i + 1;
		}
		Enemy crocodile = Prefab("Crocodile", new Vector3(1f, 0.8f, 3f), 60, 120, 8, true, true);
		Enemy battleRaptor = Prefab("BattleRaptor", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, true);
		EngineHost.EndAssets();

		BossType[] bosses = { BossType.kBoss1, BossType.kBoss2, BossType.kBoss3 };
		BossType[] clans = { BossType.kClan1, BossType.kClan2, BossType.kClan3 };
		bossAndClan.normalBossesData = new BossEnemyData[3];
		bossAndClan.clanBossesData = new BossEnemyData[3];
		bossAndClan.superBossesData = new BossEnemyData[3];
		for (int i = 0; i < 3; i++)
		{
			bossAndClan.normalBossesData[i] = new BossEnemyData { bossType = bosses[i], mainBossPrefab = boss, helperPrefab = helper, maxHelpers = 2 };
			bossAndClan.clanBossesData[i] = new BossEnemyData { bossType = clans[i], mainBossPrefab = clanBosses[i], helperPrefab = helper, maxHelpers = 2 };
			bossAndClan.superBossesData[i] = new BossEnemyData { bossType = bosses[i], mainBossPrefab = superBoss, helperPrefab = helper, maxHelpers = 3 };
		}

		bossAndClan.waterEnemiesData = new[] { new WaterEnemyData { enemyPrefab = crocodile, maxCount = 1 } };
		bossAndClan.waterPoints = new[]
		{
			At("WaterPoint1", new Vector3(75, 0, 8), bossAndClan.transform).transform,
			At("WaterPoint2", new Vector3(75, 0, -8), bossAndClan.transform).transform,
		};

		BattlesController battles = Object.FindObjectOfType<BattlesController>();
		battles.levelEnemyPrefabs = new[] { battleRaptor };
		battles.enemyPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
			battles.enemyPoints[i] = At("BattlePoint" + (i + 1), new Vector3(i * 20 - 20, 0, 25), battles.transform).transform;
		battles.battleTimeInSeconds = 120f;
		battles.lostClip = AudioClip.Create("BattleLost", 44100, 1, 44100, false);
		battles.outOfTimeClip = AudioClip.Create("BattleOutOfTime", 44100, 1, 44100, false);
	}

	static Enemy Prefab(string name, Vector3 size, int maxHealth, int rewardValue, int damageValue, bool canAttack, bool swims = false)
	{
		Enemy enemy = EnemyPrefabs.Build(name, size, maxHealth, rewardValue, damageValue, 300, canAttack, false, swims).GetComponent<Enemy>();
		enemy.onWaterOnly = swims;
		return enemy;
	}
}
