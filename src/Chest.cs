using UnityEngine;

// A chest the player picks up by walking into it (tag Chest).
public class Chest : MonoBehaviour
{
	public void PickUp()
	{
		throw new System.NotImplementedException("Quest items: picking up a chest");
	}
}
