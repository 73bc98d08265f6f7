using UnityEngine;

// On the parent of an invading group: tells the player the group is attacking.
public class EnemyAttackNotification : MonoBehaviour
{
	public void ShowNotification()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: the attack notification");
	}
}
