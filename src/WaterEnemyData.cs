using UnityEngine;

// An enemy kind that BossAndClanController places at the water points, and how many at each.
[System.Serializable]
public class WaterEnemyData
{
	public Enemy enemyPrefab;
	public int maxCount;
}
