using UnityEngine;

// Food that the player eats where it grows.
public class Mushroom : MonoBehaviour
{
	// Eaten: it is gone from the world (KTPlayer.EatComplete refills the hunger).
	public void Eat()
	{
		gameObject.SetActive(false);
	}
}
