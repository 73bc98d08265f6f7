using UnityEngine;

// Places a group of enemies near the player some time after an offline adventure starts: count of
// enemyPrefab on the ground in a half ring distance ahead of the player, facing it, under one parent
// whose EnemyAttackNotification tells the player when they charge. Ambush enemies keep the place
// given (Enemy.isAmbushEnemy) and the generator tracks them.
public class AmbushController : MonoBehaviour
{
	public Enemy enemyPrefab;
	public int count = 3;
	public float delay = 60f;
	public float distance = 30f;
	public LayerMask groundLayer;
	public string notificationText;

	public void ScheduleAmbush()
	{
		CancelInvoke("PlaceAmbush");
		Invoke("PlaceAmbush", delay);
	}

	void PlaceAmbush()
	{
		GameController controller = GameController.SharedController();
		KTPlayer player = controller.player;
		if (player == null || player.State == Constants.PlayerState.kPlayerDead || controller.GameState == Constants.GameState.kGameStateEnded)
		{
			return;
		}

		GameObject group = new GameObject("Ambush");
		group.transform.SetParent(transform);
		group.AddComponent<EnemyAttackNotification>().message = notificationText;

		Transform playerTransform = player.transform;
		for (int i = 0; i < count; i++)
		{
			// Spread over the half ring in front of the player, from its left to its right.
			float angle = count > 1 ? -60f + 120f * i / (count - 1) : 0f;
			Vector3 position = playerTransform.position + Quaternion.Euler(0f, playerTransform.eulerAngles.y + angle, 0f) * Vector3.forward * distance;
			RaycastHit hit;
			if (!Physics.Raycast(position + Vector3.up * 30f, Vector3.down, out hit, Mathf.Infinity, groundLayer.value))
			{
				continue;
			}

			Enemy enemy = Instantiate(enemyPrefab, hit.point, Quaternion.identity, group.transform);
			enemy.transform.LookAt(new Vector3(playerTransform.position.x, hit.point.y, playerTransform.position.z));
			enemy.isAmbushEnemy = true;
			controller.enemyGenerator.AddEnemy(enemy);
			enemy.Reset();
			enemy.Init();
		}
	}
}
