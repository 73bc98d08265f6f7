using UnityEngine;

// Switches a model between its animation and its ragdoll: sits on the ragdoll's root bone, whose
// bones (this object and its children) hold a Rigidbody and a Collider each. On, the bones' bodies
// are moved by physics and their colliders take hits; off, the bodies follow the animation
// (kinematic) and the colliders are off.
public class RagdollSwitcher : MonoBehaviour
{
	public void EnableRagdoll(bool enable)
	{
		foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
		{
			body.isKinematic = !enable;
		}
		foreach (Collider bone in GetComponentsInChildren<Collider>())
		{
			bone.enabled = enable;
		}
	}
}
