using UnityEngine;

// A poison or plasma shot that travels along effectChildTransform's forward and reports each hit.
public class ShootParticleEffect : MonoBehaviour
{
	public Transform effectChildTransform;

	public void Init(Transform owner, System.Action<Collider> onHit)
	{
		throw new System.NotImplementedException("Magic spells: shooting a particle effect");
	}
}
