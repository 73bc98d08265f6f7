using UnityEngine;

// Runs an offline battle: its level, its end and its sounds.
public class BattlesController : MonoBehaviour
{
	public static int lastLevelNumber;

	public void Init(int levelNumber)
	{
		throw new System.NotImplementedException("Bosses and clans: starting battle level " + levelNumber);
	}

	public void GameOver()
	{
		throw new System.NotImplementedException("Bosses and clans: ending a battle");
	}

	public void PlayLostSound()
	{
		throw new System.NotImplementedException("Bosses and clans: the battle lost sound");
	}

	public void PlayOutOfTimeSound()
	{
		throw new System.NotImplementedException("Bosses and clans: the battle out of time sound");
	}
}
