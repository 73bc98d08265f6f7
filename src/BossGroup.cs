using UnityEngine;

// This component is attached to boss objects in the battlefield.
public class BossGroup : MonoBehaviour {

	// Get category of the child boss object
	public Constants.BossCategory GetCategory()
	{
		// Needs an EnemyBoss on this object or an active child. GetBossType falls back to
		// kBossNone instead.
		EnemyBoss enemyBoss = GetComponentInChildren<EnemyBoss>();

		return enemyBoss.bossCategory;
	}
	
	// Get type of the child boss object
	public Constants.EnemyBossType GetBossType()
	{
		// Get 'EnemyBoss' component
		EnemyBoss enemyBoss = GetComponentInChildren<EnemyBoss>();

		if (enemyBoss != null)
		{
			return enemyBoss.bossType;
		}
		
		return Constants.EnemyBossType.kBossNone;
	}
}
