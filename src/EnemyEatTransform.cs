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

	// The carried body rides on the pickup point until KTPlayer.DroppedFood gives it another parent.
	public void SetPickUpPosition(Transform pickUpTransform)
	{
		transform.SetParent(pickUpTransform, true);
		transform.localPosition = Vector3.zero;
	}
}
