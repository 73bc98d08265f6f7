using UnityEngine;

// Marks an enemy as the boss of an enemy clan: its sound and its kill (Enemy calls these as it
// starts, notices the player and dies).
public class EnemyClanBoss : MonoBehaviour
{
	// 1 to 3: the clan of BossType.kClan<n>.
	public int clanNumber;

	// A clan already defeated is hidden as its boss starts.
	public void CheckIfKilled()
	{
		if (Controller.IsEnemyClanKilled(clanNumber))
		{
			gameObject.SetActive(false);
		}
	}

	// Enemy's own KillEnemyClan records the clan and tells whether every clan is now defeated.
	public void Killed()
	{
		SendMessage("KillEnemyClan", clanNumber);
	}

	public void PlayBossSound()
	{
		GameController.SharedController().soundManager.PlayBossSound();
	}
}
