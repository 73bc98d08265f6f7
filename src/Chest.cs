using UnityEngine;

// A chest the player picks up by walking into it (tag Chest): it pays its points, shows the
// cut-scene camera on it for 2 s and goes.
public class Chest : MonoBehaviour
{
	// Points the chest holds.
	public int points = 500;

	Camera cutSceneCamera;

	public void PickUp()
	{
		// Disabled first so a second touch during the cut-scene does nothing.
		GetComponent<Collider>().enabled = false;

		Controller.UpdateCurrency(points);
		GameController.SharedController().UpdateData(points, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		GameController.SharedController().ShowAchNotification("宝箱: " + points + " 要点 收集!", 20);

		cutSceneCamera = GameController.SharedController().cutSceneCamera;
		if (cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive(true);
			cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0, 2, 0));
			cutSceneCamera.transform.LookAt(transform);
			Invoke("DestroySelf", 2);
		}
		else
		{
			DestroySelf();
		}
	}

	void DestroySelf()
	{
		if (cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive(false);
		}
		Destroy(gameObject);
	}
}
