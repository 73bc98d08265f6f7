using System.Collections.Generic;
using UnityEngine;

// A poison or plasma shot: once Init is called, effectChildTransform travels along its forward for
// range metres, onHit is called once for each enemy collider (on enemyLayers, not the owner's) it comes
// within radius of, and then the shot goes.
public class ShootParticleEffect : MonoBehaviour
{
	public Transform effectChildTransform;

	public float speed = 25f;
	public float range = 30f;
	public float radius = 1.5f;
	public LayerMask enemyLayers;

	Transform owner;
	System.Action<Collider> onHit;
	float travelled;
	List<Collider> reached = new List<Collider>();

	public void Init(Transform owner, System.Action<Collider> onHit)
	{
		this.owner = owner;
		this.onHit = onHit;
	}

	void FixedUpdate()
	{
		if (onHit == null)
		{
			return;
		}
		float step = speed * Time.fixedDeltaTime;
		effectChildTransform.position += effectChildTransform.forward * step;
		travelled += step;

		foreach (Collider hitCollider in Physics.OverlapSphere(effectChildTransform.position, radius, enemyLayers.value))
		{
			if (!reached.Contains(hitCollider) && hitCollider.transform.root != owner.root)
			{
				reached.Add(hitCollider);
				onHit(hitCollider);
			}
		}

		if (travelled >= range)
		{
			onHit = null;
			Destroy(gameObject);
		}
	}
}
