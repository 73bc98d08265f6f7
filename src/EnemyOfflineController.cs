using UnityEngine;

// Decides what an enemy does offline when Enemy raises its events; Enemy adds it offline. The
// animation and sound go through EnemyActions.
public class EnemyOfflineController : MonoBehaviour
{
	private Enemy enemy;
	private EnemyActions actions;

	void Awake()
	{
		enemy = GetComponent<Enemy>();
		actions = GetComponent<EnemyActions>();

		enemy.onProvoked += Provoked;
		enemy.onAttack += Attack;
		enemy.onEndAttack += EndAttack;
		enemy.onApplyDamage += ApplyDamage;
		enemy.onBecomeSafe += BecomeSafe;
		enemy.onRemove += Remove;
		enemy.onRemovedForced += RemovedForced;
	}

	void OnDestroy()
	{
		enemy.onProvoked -= Provoked;
		enemy.onAttack -= Attack;
		enemy.onEndAttack -= EndAttack;
		enemy.onApplyDamage -= ApplyDamage;
		enemy.onBecomeSafe -= BecomeSafe;
		enemy.onRemove -= Remove;
		enemy.onRemovedForced -= RemovedForced;
	}

	// An enemy that can attack chases the player; one that can't runs away from it.
	void Provoked(KTPlayer player, bool isForced)
	{
		enemy.playerTransform = player.transform;
		enemy.IsSafe = false;
		enemy.StopIdleMovement(true);
		// Frozen while it was out of sight (EnableComponents); it has to move now.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

		if (!enemy.canAttack)
		{
			actions.RunAway();
			return;
		}

		enemy.CancelInvoke("DecreasePlayerHealth");
		enemy.State = Constants.EnemyState.kEnemyRunning;
		enemy.CalculateInitialDirection(player.transform);
		enemy.ShowBossNotification();
		enemy.CheckAndPlayAttackSound();
		actions.Chase();
	}

	// The player is in reach: stand and bite once per attack animation until it leaves.
	void Attack()
	{
		if (enemy.State != Constants.EnemyState.kEnemyRunning && enemy.State != Constants.EnemyState.kEnemyChangingDirection)
		{
			return;
		}

		enemy.State = Constants.EnemyState.kEnemyAttacking;
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = new Vector3(0f, body.velocity.y, 0f);
		float biteTime = actions.Attack();
		enemy.CheckForPlayerRotation();

		enemy.CancelInvoke("DecreasePlayerHealth");
		enemy.InvokeRepeating("DecreasePlayerHealth", biteTime * 0.5f, biteTime);
	}

	// The player left the reach: chase again.
	void EndAttack()
	{
		if (enemy.State != Constants.EnemyState.kEnemyAttacking)
		{
			return;
		}

		enemy.CancelInvoke("DecreasePlayerHealth");
		enemy.SetGroundedModelPos();
		enemy.State = Constants.EnemyState.kEnemyRunning;
		actions.Chase();
	}

	// Returns true when the hit kills: the kill's points go to the player.
	bool ApplyDamage(int damageValue, int playerId)
	{
		if (enemy.State == Constants.EnemyState.kEnemyDead)
		{
			return false;
		}

		enemy.health = System.Math.Max(0, enemy.health - damageValue);
		enemy.energyBar.SetValueCurrent(enemy.health);
		actions.ShowBlood();

		if (enemy.IsHealthZero)
		{
			enemy.Die(true);
			enemy.UpdateStats();
			return true;
		}
		return false;
	}

	// Nobody to chase: idle and wander again.
	void BecomeSafe()
	{
		if (enemy.State == Constants.EnemyState.kEnemyDead || enemy.State == Constants.EnemyState.kEnemyFree)
		{
			return;
		}

		enemy.CancelInvoke("DecreasePlayerHealth");
		enemy.StopLooking();
		enemy.IsSafe = true;
		enemy.State = Constants.EnemyState.kEnemyIdle;
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = new Vector3(0f, body.velocity.y, 0f);
		enemy.SetGroundedModelPos();
		actions.Idle();
		actions.EnableComponents(true);
	}

	// Eaten or discarded: out of the scene and back to the generator.
	void Remove(bool isEaten)
	{
		enemy.isEaten = isEaten;
		enemy.CancelInvoke("DecreasePlayerHealth");
		enemy.StopLooking();

		if (enemy.onRemoveFromScene != null)
		{
			enemy.onRemoveFromScene(enemy);
		}
		GameController.SharedController().ReduceEnemies(enemy);
	}

	// A drowned body is taken away.
	void RemovedForced()
	{
		enemy.Remove(false);
	}
}
