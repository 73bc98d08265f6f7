using UnityEngine;

// Added by Enemy to the object of its renderer, pointing back at the enemy.
public class EnemyRenderer : MonoBehaviour
{
	public Enemy parentEnemy;
}
