using UnityEngine;

// On the parent of an invading group: tells the player the group is attacking, once, when the first
// of the group starts the chase.
public class EnemyAttackNotification : MonoBehaviour
{
	public string message;

	private bool isShown;

	public void ShowNotification()
	{
		if (!isShown)
		{
			isShown = true;
			GameController.SharedController().ShowAchNotification(message, 5);
		}
	}
}
