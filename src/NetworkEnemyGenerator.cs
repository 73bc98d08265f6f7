using UnityEngine;

// Places the enemies of an online match (master client only): at each spawn point one enemy, the prefabs taken in
// turn, instantiated over the network so every player has them.
public class NetworkEnemyGenerator : MonoBehaviour
{
	// Resources paths of the enemy prefabs (each with a PhotonView, Enemy and NetworkEnemy).
	public string[] enemyPrefabNames;
	public Transform[] enemySpawnPoints;

	public void GenerateEnemies()
	{
		for (int i = 0; i < enemySpawnPoints.Length; i++)
		{
			GameObject enemy = PhotonNetwork.Instantiate(enemyPrefabNames[i % enemyPrefabNames.Length], enemySpawnPoints[i].position, enemySpawnPoints[i].rotation, 0);
			PhotonMatchMaker.SharedInstance().AddEnemy(enemy.GetComponent<NetworkEnemy>());
		}
	}
}
