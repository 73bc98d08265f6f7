using UnityEngine;

// Water the player can drink from while standing in it (KTPlayer.water).
public class Water : MonoBehaviour
{
	public void StartDrink()
	{
		throw new System.NotImplementedException("Eating, drinking: drinking water");
	}

	public void EndDrink()
	{
		throw new System.NotImplementedException("Eating, drinking: stopping drinking");
	}
}
