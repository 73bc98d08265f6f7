using System.Collections.Generic;
using UnityEngine;

// Fills the land around the player with enemies and keeps track of them. Every generationInterval
// seconds it tops the enemies it placed up to maxEnemies, each placementDifference away from the
// player in a random direction (Enemy.Init puts it on the ground of enemyPlacementLayer). On land it
// places landEnemyPrefabs, while the player is in water waterEnemyPrefabs. Removed enemies wait in a
// pool for reuse; dead ones left far behind go back to it too. Collider-trigger enemies of the scene
// and ambush enemies are tracked (AddEnemy) but not pooled.
public class EnemyGenerator : MonoBehaviour
{
	public LayerMask enemyPlacementLayer;
	public float placementDifference;
	public Enemy[] landEnemyPrefabs;
	public Enemy[] waterEnemyPrefabs;
	public int maxEnemies = 5;
	public float generationInterval = 5f;

	public bool IsInCave { get; set; }
	public bool CanPlaceEnemies { get; set; } = true;

	private readonly List<Enemy> enemies = new List<Enemy>();
	private readonly List<Enemy> generated = new List<Enemy>();
	private readonly List<Enemy> pool = new List<Enemy>();
	private bool isOnWater;

	public void Init()
	{
		SetEnemyPlacementForLand();
		CancelInvoke("GenerateEnemies");
		InvokeRepeating("GenerateEnemies", 0f, generationInterval);
	}

	public void AddEnemy(Enemy enemy)
	{
		if (!enemies.Contains(enemy))
		{
			enemies.Add(enemy);
		}
	}

	// Out of play: hidden, its timers stopped; a generated one waits in the pool.
	public void ReduceEnemies(Enemy enemy)
	{
		enemies.Remove(enemy);
		enemy.CancelInvoke();
		enemy.gameObject.SetActive(false);
		if (generated.Contains(enemy) && !pool.Contains(enemy))
		{
			pool.Add(enemy);
		}
	}

	public Enemy[] GetProvokedEnemies()
	{
		return enemies.FindAll(e => e != null && e.gameObject.activeInHierarchy && e.IsProvoked()).ToArray();
	}

	public void SetEnemyPlacementForLand()
	{
		isOnWater = false;
	}

	public void SetEnemyPlacementForWater()
	{
		isOnWater = true;
	}

	public void StopGeneration()
	{
		CancelInvoke("GenerateEnemies");
	}

	void GenerateEnemies()
	{
		KTPlayer player = GameController.SharedController().player;
		if (player == null || player.State == Constants.PlayerState.kPlayerDead)
		{
			return;
		}

		int placed = 0;
		foreach (Enemy enemy in enemies.ToArray())
		{
			if (!generated.Contains(enemy))
			{
				continue;
			}
			if (enemy.State == Constants.EnemyState.kEnemyDead && Vector3.Distance(enemy.transform.position, player.transform.position) > placementDifference * 2f)
			{
				ReduceEnemies(enemy);
			}
			else
			{
				placed++;
			}
		}

		if (IsInCave || !CanPlaceEnemies)
		{
			return;
		}
		Enemy[] prefabs = isOnWater ? waterEnemyPrefabs : landEnemyPrefabs;
		for (; placed < maxEnemies && prefabs.Length > 0; placed++)
		{
			Vector3 direction = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward;
			PlaceEnemy(prefabs, player.transform.position + direction * placementDifference);
		}
	}

	void PlaceEnemy(Enemy[] prefabs, Vector3 position)
	{
		Enemy enemy = pool.Find(e => e.onWaterOnly == isOnWater);
		if (enemy != null)
		{
			pool.Remove(enemy);
			enemy.isEaten = false;
			enemy.gameObject.SetActive(true);
		}
		else
		{
			enemy = Instantiate(prefabs[Random.Range(0, prefabs.Length)], position, Quaternion.identity, transform);
			generated.Add(enemy);
		}

		enemy.transform.position = position;
		AddEnemy(enemy);
		enemy.Reset();
		enemy.Init();
	}
}
