using UnityEngine;

// Marks an enemy as the boss of an enemy clan: its sound and its kill record.
public class EnemyClanBoss : MonoBehaviour
{
	public void CheckIfKilled()
	{
		throw new System.NotImplementedException("Bosses and clans: hiding a clan boss already killed");
	}

	public void Killed()
	{
		throw new System.NotImplementedException("Bosses and clans: recording a clan boss kill");
	}

	public void PlayBossSound()
	{
		throw new System.NotImplementedException("Bosses and clans: the clan boss sound");
	}
}
