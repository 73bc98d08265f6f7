using UnityEngine;
using DG.Tweening;

// Books are needed for the crafting in the game.
//
// There are the following colors: black, blue, green, and orange.
// Each book has it's own color.
public class Book : MonoBehaviour {

	// Array of enemies that should be killed before this item can be picked up
	public Enemy[] enemies;

	// Type of the book
	public BookType type;

	// Particle effect of the book
	public GameObject particleEffect;

	Transform myTransform;

	// Speed of rotation of the book
	float speed = 20;

	// Cut-scene camera
	Camera cutSceneCamera;
	
	// Initialize
	// Called after all object are initialized
	void Start()
	{
		// The transform is cached because Update rotates it every frame.
		myTransform = transform;

		// Check if minimap item is set
		if (GetComponent<MiniMapItemPlacer>())
		{
			// Create mini map item
			GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
		}
		
		// Wait for 0.3s. After that check if this item has been collected before
		Invoke("CheckForAlreadyQuestCompletion", 0.3f);
	}
	
	// If the quest has been done before disable this item
	void CheckForAlreadyQuestCompletion()
	{
		// A book that is still locked stays in the scene. An unlocked book is removed with its
		// guarding enemies and map item, so it cannot be picked up twice.
		if (!Controller.IsBookUnlocked(type))
		{
			return;
		}
		
		// Check if enemies are set
		if (enemies.Length > 0)
		{
			// Enemies are set
			// Go through the enemies
			foreach (Enemy enemy in enemies)
			{
				// Check if enemy is not destroyed
				if (enemy)
				{
					// Enemy is not destroyed
					// Hide mini map item of this enemy;
					enemy.HideMiniMapItem();
					
					// Destroy enemy gameObject
					Destroy(enemy.gameObject);
				}
			}
		}
		
		if (GetComponent<MiniMapItemPlacer>())
		{
			// Destroy mini map item
			GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
		}
		
		// Destroy this item
		Destroy(gameObject);
	}

	// Rotate the book
	void Update()
	{
		// Rotate
		myTransform.Rotate(Vector3.up * Time.deltaTime * speed);
	}
	
	// Destroy this item
	// It is called after a delay
	void DestroySelf()
	{
		// Check if the cut-scene camera is set
		if (cutSceneCamera)
		{
			// Camera is set
			// Disable it
			cutSceneCamera.gameObject.SetActive(false);
		}
		
		// Check if minimap item is set
		if (GetComponent<MiniMapItemPlacer>())
		{
			// Make item invisible on a mini map
			GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
		}
		
		// Destroy the book
		Destroy(gameObject);
	}

	// Called when a player picks the book
	public void PickUp()
	{
		// Disable collider again to be sure that this item will be picked up only once
		GetComponent <Collider>().enabled = false;

		// Unlock the book
		Controller.UnlockBook(type);
		
		// Controller.UnlockBook has already run, so AreAllMagicItemsCollected below counts this
		// book.
		string typeString = string.Empty;
		
		// A type not listed here leaves only the suffix in the label.
		switch (type)
		{
		case BookType.kBlack:
			typeString = "黑色";
			break;
		case BookType.kBlue:
			typeString = "蓝色";
			break;
		case BookType.kGreen:
			typeString = "绿色";
			break;
		case BookType.kOrange:
			typeString = "橙色";
			break;
		}
		
		typeString += " 书";
		
		// Play the sound of getting the book
		GameController.SharedController().soundManager.PlayBookSound();
		
		// Check if a player collected all items, so he can make his magical item
		if (Controller.AreAllMagicItemsCollected())
		{
			// Player collected all the items
			// Show achievement notification with appropriate message
			GameController.SharedController().ShowAchNotification("所有物品都已收集，现在你可以制作你的魔法道具了", 20);
			
			// Show the message about giant bosses
			GameController.SharedController().StartCoroutine("ShowGiantBossesMessage");
		}
		else
		{
			// Player has not collected all the items yet
			// Show achievement notification with appropriate message
			GameController.SharedController().ShowAchNotification(typeString + " 收集!", 20);
		}
		
		Controller.UpdateCurrency(2000);
		// The spin tween after this starts at 20 times the current speed (20 becomes 400 degrees
		// per second) and falls to 0 over 4 seconds.
		GameController.SharedController().UpdateData(2000, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);

		// Rotate book at a high speed initially
		DOTween.To(x => speed = x, speed * 20, 0, 4);

		// Get cut-scene camera
		cutSceneCamera = GameController.SharedController().cutSceneCamera;

		// Check if cut-scene camera is set
		if (cutSceneCamera)
		{
			// Camera is set
			// Enable the camera
			cutSceneCamera.gameObject.SetActive(true);
			
			// Position the camera in front of this book
			cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0, 1, 0));
			
			// Make the camera to look at this book
			cutSceneCamera.transform.LookAt(transform);

			// Wait for 2s and destroy this book
			Invoke("DestroySelf", 2);
		}
		else
		{
			// Camera is not set
			// Destroy this book immediately
			DestroySelf();
		}
	}
}
