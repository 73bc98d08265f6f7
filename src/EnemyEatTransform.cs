using UnityEngine;

// On an enemy whose body can be eaten or carried once it is dead.
public class EnemyEatTransform : MonoBehaviour
{
	private bool canBeEaten = true;

	public bool CanBeEaten()
	{
		return canBeEaten;
	}

	public void SetCanBeEaten(bool value)
	{
		canBeEaten = value;
	}

	public void SetPickUpPosition(Transform pickUpTransform)
	{
		throw new System.NotImplementedException("Eating, drinking: the carried body following the pickup point");
	}
}
