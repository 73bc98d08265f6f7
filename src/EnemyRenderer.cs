using UnityEngine;

// Added by Enemy to the object of its renderer, pointing back at the enemy: an enemy in sight has its
// physics, collider and health bar on and wanders; out of sight they are off and it stands still.
public class EnemyRenderer : MonoBehaviour
{
	public Enemy parentEnemy;

	void OnBecameVisible()
	{
		if (parentEnemy)
		{
			parentEnemy.EnableComponents(true, true);
		}
	}

	void OnBecameInvisible()
	{
		if (parentEnemy)
		{
			parentEnemy.EnableComponents(false, true);
		}
	}
}
