using UnityEngine;

// Food that the player eats where it grows.
public class Mushroom : MonoBehaviour
{
	public void Eat()
	{
		throw new System.NotImplementedException("Eating, drinking: eating a mushroom");
	}
}
