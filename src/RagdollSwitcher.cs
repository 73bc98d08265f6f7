using UnityEngine;

// Switches a model between its animation and its ragdoll.
public class RagdollSwitcher : MonoBehaviour
{
	public void EnableRagdoll(bool enable)
	{
		throw new System.NotImplementedException("Offline adventure: the player starts: switching the ragdoll");
	}
}
