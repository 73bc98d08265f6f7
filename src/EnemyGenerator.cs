using UnityEngine;

// Fills the land around the player with enemies and keeps track of them.
public class EnemyGenerator : MonoBehaviour
{
	public LayerMask enemyPlacementLayer;
	public float placementDifference;

	public bool IsInCave { get; set; }
	public bool CanPlaceEnemies { get; set; }

	public void Init()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: placing enemies around the player");
	}

	public void AddEnemy(Enemy enemy)
	{
		throw new System.NotImplementedException("Offline adventure: enemies: adding an enemy to the generator");
	}

	public void ReduceEnemies(Enemy enemy)
	{
		throw new System.NotImplementedException("Offline adventure: enemies: removing an enemy from the generator");
	}

	public Enemy[] GetProvokedEnemies()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: the provoked enemies");
	}

	public void SetEnemyPlacementForLand()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: placement on land");
	}

	public void SetEnemyPlacementForWater()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: placement on water");
	}

	public void StopGeneration()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: stopping the generation");
	}
}
