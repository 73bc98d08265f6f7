using UnityEngine;

// Added to the family leader that gives birth in front of the player (FamilyMember.PlaceInfrontOfPlayer,
// which then turns the member's own controller off): it holds the member still where it was placed,
// facing the player, in its idle pose.
public class FamilyBirth : MonoBehaviour
{
	public void Init(Animator animator, Rigidbody body)
	{
		body.velocity = Vector3.zero;
		body.constraints = RigidbodyConstraints.FreezeAll;
		animator.SetTrigger("Idle");
	}
}
