using UnityEngine;

// Sets up the food items of the scene for an online match, or takes their PhotonViews off offline.
public class NetworkFoodConfigurer : MonoBehaviour
{
	// A food item without a view ID gets a scene view ID (below 1000, owned by the master client), numbered in scene
	// order after the scene's other views, so every player numbers the same food the same way.
	public void ConfigureFoodItems()
	{
		int next = 1;
		foreach (PhotonView view in FindObjectsOfType<PhotonView>())
		{
			if (view.viewID < 1000 && view.viewID >= next)
			{
				next = view.viewID + 1;
			}
		}
		foreach (NetworkFood food in FindObjectsOfType<NetworkFood>())
		{
			PhotonView view = food.GetComponent<PhotonView>();
			if (view.viewID == 0)
			{
				view.viewID = next++;
			}
		}
	}

	public void RemovePhotonViewsFromFood()
	{
		foreach (NetworkFood food in FindObjectsOfType<NetworkFood>())
		{
			Destroy(food.GetComponent<PhotonView>());
		}
	}
}
