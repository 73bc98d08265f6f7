using UnityEngine;
using static Build;

// Food and lava in GamePlayScene (the lake east of the spawn points is the water): a mushroom 12 behind
// each spawn point (out of the line of fire ahead), and a patch of lava west of them.
public static class FoodScene
{
	public static void Place(GameController gc)
	{
		int i = 0;
		foreach (PlayerSpawnPoint spawn in gc.spawnPoints)
			Mushroom("Mushroom" + ++i, spawn.transform.position + new Vector3(0, 0, -12));

		// Its top is 0.05 above the land, so the player stands on it (and touches it) once on it.
		var lava = At("Lava", new Vector3(-42, -0.5f, 0));
		lava.tag = "Lava";
		lava.layer = LayerMask.NameToLayer("Terrain");
		lava.AddComponent<BoxCollider>().size = new Vector3(16, 1.1f, 20);
		var burn = lava.AddComponent<AudioSource>();
		burn.playOnAwake = false;
		burn.loop = true;
		burn.clip = AudioClip.Create("Lava-Burn", 44100, 1, 44100, false);
		lava.AddComponent<LavaBurn>();
	}

	// Food the player eats or carries: a solid box that falls and rests on the ground, and a wider
	// trigger that tells the player it is near; the network parts an offline game takes off.
	static void Mushroom(string name, Vector3 position)
	{
		var food = At(name, position);
		food.tag = "Mushroom";
		food.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		var box = food.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.3f, 0);
		box.size = new Vector3(0.6f, 0.6f, 0.6f);
		var near = food.AddComponent<SphereCollider>();
		near.isTrigger = true;
		near.center = new Vector3(0, 0.3f, 0);
		near.radius = 1f;
		food.AddComponent<PhotonView>();
		food.AddComponent<NetworkFood>();
		food.AddComponent<Food>();
	}
}
