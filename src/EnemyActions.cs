using UnityEngine;

// The animation and sound side of an enemy's events; Enemy adds it in every mode. Whoever decides
// (EnemyOfflineController offline) calls these once the enemy's state is set.
public class EnemyActions : MonoBehaviour
{
	private Enemy enemy;

	void Awake()
	{
		enemy = GetComponent<Enemy>();
	}

	// Running after the player: swims on water when the model can, flyers rise.
	public void Chase()
	{
		if (enemy.isOnWater && enemy.myAnimator.ContainsParam("Swim"))
		{
			enemy.myAnimator.SetTrigger("Swim");
		}
		else
		{
			enemy.myAnimator.SetTrigger("Run");
		}
		enemy.SetFlyingModelPos();
	}

	// Starts the bite animation and sound; returns the animation's length (the time between bites).
	public float Attack()
	{
		enemy.SetGroundedModelPos(false, true);
		enemy.PlayAttackSource();
		return enemy.PlayAttackAnim();
	}

	public void Idle()
	{
		enemy.PlayIdleAnim();
	}

	public void RunAway()
	{
		enemy.RunAway();
	}

	// The hit shows blood for a second (Enemy.StopBlood hides it).
	public void ShowBlood()
	{
		if (enemy.bloodEffect)
		{
			enemy.bloodEffect.SetActive(true);
			enemy.StopCoroutine("StopBlood");
			enemy.StartCoroutine("StopBlood");
		}
	}

	// Physics, collider and health bar on or off, with the idle wandering.
	public void EnableComponents(bool enable)
	{
		enemy.EnableComponents(enable, true);
	}
}
