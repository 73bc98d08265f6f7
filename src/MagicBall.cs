using UnityEngine;

// A fireball or ice ball thrown from the player's hand: it leaves the hand and flies along the thrower's
// forward; on hitting something solid it reports the colliders around it through onApplyDamage once and
// goes. A ball that hits nothing goes after its life time. The prefab has a Rigidbody without gravity
// and a trigger collider.
public class MagicBall : MonoBehaviour
{
	public System.Action<Collider[], int> onApplyDamage;

	public float speed = 30f;
	// How far around the hit the damage reaches, and on which layers.
	public float damageRadius = 3f;
	public LayerMask damageLayers;
	public float lifeTime = 3f;

	Transform owner;
	int damage;
	bool hasHit;

	public void Throw(Transform owner, int damage)
	{
		this.owner = owner;
		this.damage = damage;
		transform.parent = null;
		GetComponent<Rigidbody>().velocity = owner.forward * speed;
		Destroy(gameObject, lifeTime);
	}

	void OnTriggerEnter(Collider other)
	{
		// Areas and reaches (triggers) and the thrower's own body are flown through.
		if (hasHit || other.isTrigger || other.transform.root == owner.root)
		{
			return;
		}
		hasHit = true;
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, damageRadius, damageLayers.value);
		if (onApplyDamage != null)
		{
			onApplyDamage(hitColliders, damage);
		}
		Destroy(gameObject);
	}
}
