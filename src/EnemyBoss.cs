using UnityEngine;

// Marks an enemy as a boss: a primary or a super boss (its category) and its kind, its sound, and
// its kill (Enemy calls these as it starts, notices the player and dies).
public class EnemyBoss : MonoBehaviour
{
	public Constants.BossCategory bossCategory;
	public Constants.EnemyBossType bossType;

	// A boss whose stage is already cleared (every primary boss, or every super boss, killed) is
	// hidden as it starts.
	public void CheckIfKilled()
	{
		bool isKilled = bossCategory == Constants.BossCategory.kBossSuper ? Controller.AreAllSuperBossesDefeated() : Controller.AreAllBossesDefeated();
		if (isKilled)
		{
			gameObject.SetActive(false);
		}
	}

	// The kill unlocks the boss's kind (the game over screen's reset locks it again) and is announced.
	public void Killed()
	{
		Controller.SetUnlockBoss(bossType);
		if (bossCategory == Constants.BossCategory.kBossSuper)
		{
			GameController.SharedController().ShowSuperBossAlert();
		}
		else
		{
			GameController.SharedController().ShowBossAlert();
		}
	}

	public void PlayBossSound()
	{
		GameController.SharedController().soundManager.PlayBossSound();
	}
}
