using UnityEngine;
/// <summary>
/// Gem placer places gem when a set number of enemies are killed
/// </summary>
public class GemPlacer : MonoBehaviour
{
	public Gem gem;
	public Enemy[] enemies;

	int maxEnemiesCount;
	int deadEnemiesCount;

	// Use this for initialization
	void Start()
	{
		gem.gameObject.SetActive (false);
		// Once the gem is unlocked, its guards are disabled and the gem never appears again.
		if (Controller.IsGemUnlocked(gem.type)) {
			for (int i = 0; i < enemies.Length; i++) {
				enemies [i].gameObject.SetActive (false);
			}
		} else {
			// The gem appears after every listed enemy has died. With an empty array it never
			// appears.
			maxEnemiesCount = enemies.Length;
			for (int i = 0; i < enemies.Length; i++) {
				Enemy enemy = enemies [i];
				enemy.onDeath += OnEnemyDeath;
			}
		}
	}

	/// <summary>
	/// Raises the enemy death event.
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	private void OnEnemyDeath(Enemy enemy)
	{
		// Unsubscribing here means a repeated death of the same enemy is counted only once.
		enemy.onDeath -= OnEnemyDeath;
		deadEnemiesCount++;
		if (deadEnemiesCount == maxEnemiesCount) {
			PlaceGem ();
		}
	}

	/// <summary>
	/// Places the gem.
	/// </summary>
	private void PlaceGem()
	{
		gem.Show ();
	}
}
