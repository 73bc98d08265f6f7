using UnityEngine;

// An enemy shared over the network. Each player's copy sets itself up as it appears; a player about to eat it takes
// it over, and a player who joins late is sent its state.
public class NetworkEnemy : Photon.MonoBehaviour
{
	void Start()
	{
		// Collider-trigger enemies set themselves up in Enemy.Start.
		Enemy enemy = GetComponent<Enemy>();
		if (!enemy.isColliderTriggerEnemy)
		{
			enemy.Reset();
			enemy.Init();
		}
	}

	public void CheckAndRequestOwnership()
	{
		if (!photonView.isMine)
		{
			photonView.RequestOwnership();
		}
	}

	public void UpdateState(PhotonPlayer player)
	{
		Enemy enemy = GetComponent<Enemy>();
		photonView.RPC("UpdateEnemyState", player, transform.position, transform.rotation, enemy.health, (int)enemy.State);
	}

	[PunRPC]
	void UpdateEnemyState(Vector3 position, Quaternion rotation, int health, int state)
	{
		Enemy enemy = GetComponent<Enemy>();
		transform.position = position;
		transform.rotation = rotation;
		enemy.health = health;
		enemy.energyBar.SetValueCurrent(health);
		if ((Constants.EnemyState)state == Constants.EnemyState.kEnemyDead)
		{
			if (enemy.State != Constants.EnemyState.kEnemyDead)
			{
				enemy.Die(false);
			}
		}
		else
		{
			enemy.State = (Constants.EnemyState)state;
		}
	}
}
