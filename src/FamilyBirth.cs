using UnityEngine;

// Added to a family member that gives birth; drives its animator and rigidbody meanwhile.
public class FamilyBirth : MonoBehaviour
{
	public void Init(Animator animator, Rigidbody body)
	{
		throw new System.NotImplementedException("Family members: giving birth");
	}
}
