using UnityEngine;

// A fireball or ice ball thrown from the player's hand; reports what it hits through onApplyDamage.
public class MagicBall : MonoBehaviour
{
	public System.Action<Collider[], int> onApplyDamage;

	public void Throw(Transform owner, int damage)
	{
		throw new System.NotImplementedException("Magic spells: throwing a magic ball");
	}
}
