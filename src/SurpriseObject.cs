using UnityEngine;

// A surprise the player collects by walking into it (tag SurpriseObject).
public class SurpriseObject : MonoBehaviour
{
	public void Collect()
	{
		throw new System.NotImplementedException("Quest items: collecting a surprise");
	}
}
