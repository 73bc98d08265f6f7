using UnityEngine;

// Bonfires are points where a player saves the game and next time
// will be placed there when he dies.
public class Bonfire : MonoBehaviour {

	// Number of spawn point
	public int spawnPointNumber;

	// Bonfire fire object
	public GameObject fireObj;

	// Clip that will be played when a player touches a bonfire
	public AudioClip bonFireStartClip;

	// Bonfire looping sound
	public AudioClip bonFireLoopClip;

	// Mini map waypoint prefab
	public GameObject miniMapGraphicPrefab;

	// Icon for mini map item
	public Sprite miniMapIcon;

	// Camera for cut-scene when a player touches a bonfire
	Camera cutSceneCamera;
	
	// Mini map waypoint object
	bl_MiniMapItem mapItem;
	
	// Looping sound source
	AudioSource loopSource;
	
	// True if the bonfire is touched by the player
	bool isTouched;

	// Initialize
	// Called after all objects are initialized
	void Start()
	{
		// The fire stays hidden until the player touches the bonfire.
		fireObj.SetActive(false);
		
		CreateMiniMapItem();
	}

	// Destroys the mini map waypoint
	void DestroyMiniMapItem()
	{
		// mapItem stays null when no prefab or icon was set, so this guard is needed.
		if (mapItem != null)
		{
			mapItem.DestroyItem(true);
			Destroy(mapItem);
		}
	}
	
	// Creates a mini map waypoint
	void CreateMiniMapItem()
	{
		// The waypoint is only created when both prefab and icon are assigned.
		if (miniMapGraphicPrefab != null && miniMapIcon != null)
		{
			mapItem = gameObject.AddComponent<bl_MiniMapItem>();
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			mapItem.Size = 15;
			
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10;
			mapItem.m_Effect = ItemEffect.None;
		}
	}
	
	// End cut-scene
	// Unlock the spawn point
	void CompleteQuest()
	{
		// Disable camera if it's set
		if (cutSceneCamera)
		{
			cutSceneCamera.gameObject.SetActive(false);
		}

		// Unlock the spawn point
		Controller.UnlockSpawnPoint(spawnPointNumber);
	}
	
	// Play looping sound
	void PlayLoopingSound()
	{
		// Runs once, after the start clip has finished, and adds a second AudioSource.
		loopSource = GetAudioSource(bonFireLoopClip, true, true);
		loopSource.Play();
		
		// The subscription keeps the looping sound in step with later volume changes from the
		// sound manager.
		GameController.SharedController().soundManager.AdjustVolume += AdjustVolume;
	}
	
	// Adjust sounds volume
	void AdjustVolume(float volume)
	{
		// A volume change that arrives when the loop source is missing is ignored.
		if (loopSource)
		{
			loopSource.volume = volume;
		}
	}

	// Helper method
	AudioSource GetAudioSource(AudioClip clip, bool isLoop, bool is3D)
	{
		// Each call adds a new AudioSource component. 3D sources fade linearly to silence at 50
		// units.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = Controller.GetSFXValue();
		source.loop = isLoop;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 50;
		source.playOnAwake = false;

		if (is3D)
		{
			source.spatialBlend = 1;
		}
		
		return source;
	}


	// Called when a player touches bonfire
	public void TouchBoneFire()
	{
		// Execute the code only once
		if (!isTouched)
		{
			// Set first so repeated touches during the cut-scene do nothing.
			isTouched = true;

			// Show achievement notification
			GameController.SharedController().ShowAchNotification("领土要求！", 20);

			// Get cut-scene camera
			cutSceneCamera = GameController.SharedController().cutSceneCamera;

			// Set fire object active
			fireObj.SetActive(true);

			// Play bonfire start sound
			AudioSource startSource = GetAudioSource(bonFireStartClip, false, false);
			startSource.Play();

			// Destroy 'start sound' source after sound ends
			Destroy(startSource, startSource.clip.length);

			// Play looping sound after 'start sound' ends
			Invoke("PlayLoopingSound", startSource.clip.length);
			
			// Destroy mini map waypoint
			DestroyMiniMapItem();

			// Check is the camera is set
			if (cutSceneCamera)
			{
				// Camera is set
				// Enable camera
				cutSceneCamera.gameObject.SetActive(true);

				// Position camera
				cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0, 4, 1));

				// Make camera to look at bonfire
				cutSceneCamera.transform.LookAt(transform);

				// Wait for 2 seconds and end cut-scene
				Invoke("CompleteQuest", 2);
			}
			else
			{
				// Camera is not set
				// Unlock the spawn point
				CompleteQuest();
			}
		}
	}
}
