using UnityEngine;

// Water the player can drink from while standing in it (KTPlayer.water).
public class Water : MonoBehaviour
{
	// How much of the thirst meter (full at 1) comes back each second of drinking.
	public float refillPerSecond = 0.1f;

	bool isDrinking;

	public void StartDrink()
	{
		isDrinking = true;
	}

	public void EndDrink()
	{
		isDrinking = false;
	}

	void Update()
	{
		if (isDrinking)
		{
			GameController.SharedController().uiController.uIHandler.gameUI.thirstSlider.IncrementCurrentHealth(refillPerSecond * Time.deltaTime);
		}
	}
}
