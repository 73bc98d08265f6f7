using UnityEngine;

// Sets up the food items of the scene for an online match, or takes their PhotonViews off offline.
public class NetworkFoodConfigurer : MonoBehaviour
{
	public void ConfigureFoodItems()
	{
		throw new System.NotImplementedException("Online matches: configuring the food items");
	}

	public void RemovePhotonViewsFromFood()
	{
		foreach (NetworkFood food in FindObjectsOfType<NetworkFood>())
		{
			Destroy(food.GetComponent<PhotonView>());
		}
	}
}
