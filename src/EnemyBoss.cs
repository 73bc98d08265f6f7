using UnityEngine;

// Marks an enemy as a boss: its category and type, its sound, and its kill record.
public class EnemyBoss : MonoBehaviour
{
	public Constants.BossCategory bossCategory;
	public Constants.EnemyBossType bossType;

	public void CheckIfKilled()
	{
		throw new System.NotImplementedException("Bosses and clans: hiding a boss already killed");
	}

	public void Killed()
	{
		throw new System.NotImplementedException("Bosses and clans: recording a boss kill");
	}

	public void PlayBossSound()
	{
		throw new System.NotImplementedException("Bosses and clans: the boss sound");
	}
}
