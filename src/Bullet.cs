using UnityEngine;

// Basic bullet script
public class Bullet : MonoBehaviour {
	
	// Start time
	float startTime;

	// Initialize
	// Called after all objects are initialized
	void Start () {
		
		// The lifetime uses real time, so the 2 seconds ignore Time.timeScale while movement uses
		// scaled time. At 0.8 units per second, the bullet covers about 1.6 units.
		startTime = Time.realtimeSinceStartup;
	}
	
	// Update bullet's position
	void Update () {
		
		// Destroy this object after 2 seconds
		if (Time.realtimeSinceStartup - startTime < 2)
		{
			// Update bullet's position
			transform.Translate(new Vector3(0, 0, 1) * 0.8f * Time.deltaTime);
		}
		else
		{
			Destroy(gameObject);
		}
		
		
	}
}
