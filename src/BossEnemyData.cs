using UnityEngine;

// One boss placement for BossAndClanController: the boss, its helpers and how many of them.
[System.Serializable]
public class BossEnemyData
{
	public BossType bossType;
	public Enemy mainBossPrefab;
	public Enemy helperPrefab;
	public int maxHelpers;
}
