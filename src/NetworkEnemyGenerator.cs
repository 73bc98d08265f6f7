using UnityEngine;

// Places the enemies of an online match (master client only).
public class NetworkEnemyGenerator : MonoBehaviour
{
	public void GenerateEnemies()
	{
		throw new System.NotImplementedException("Online matches: placing the network enemies");
	}
}
