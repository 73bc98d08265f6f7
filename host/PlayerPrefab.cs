using UnityEngine;
using UnityEngine.UI;
using static Build;

// The player prefab, Resources "<CurrentSkin>/Player" ("Trex/Player"), with what the scripts find on it:
// KTPlayer, PlayerActions, OfflinePlayerController, the network parts an offline game removes
// (NetworkCharacter, PhotonView, NetworkHealth with its energy bar), the body (Rigidbody,
// CapsuleCollider), the children found by name ("AttackCheckCollider/CameraCenter",
// "Trex_animations(legacy)/trexMesh", "Home") and the model with its Animator, PlayerModel, collider
// and ragdoll. The body stands 3 high on its feet (the root's origin); it faces +Z.
public static class PlayerPrefab
{
	public const string Path = "Trex/Player";

	// Each state's animation event, sent to PlayerModel, comes at the state's end.
	static readonly (string state, float length, bool loop, string[] events)[] States =
	{
		("Idle", 2f, true, new string[0]),
		("Run", 1f, true, new string[0]),
		("Attack", 0.8f, false, new[] { "Throw", "AttackComplete" }),
		("Attack2", 0.8f, false, new[] { "Throw", "AttackComplete" }),
		("Jump", 1f, false, new[] { "JumpComplete" }),
		("Eat", 2f, false, new[] { "EatComplete" }),
		("Howl", 2f, false, new[] { "HowlComplete" }),
		("GotHit", 0.5f, false, new string[0]),
		("Dead", 1.5f, false, new[] { "DeathComplete" }),
		("BreathFire", 1.5f, false, new[] { "FireBreathComplete" }),
		("InAir", 1f, true, new string[0]),
	};

	public static System.Collections.Generic.IEnumerable<string> StateNames
	{
		get { foreach (var s in States) yield return s.state; }
	}

	public static void Register()
	{
		EngineHost.BeginAssets();
		GameObject root = Create();
		EngineHost.EndAssets();
		EngineHost.RegisterAsset(Path, root);
	}

	static GameObject Create()
	{
		var root = Obj("Player");
		root.tag = "Player";
		root.layer = LayerMask.NameToLayer("Player");
		var body = root.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezeRotation;
		// A heavy body, so the jump impulse (200) lifts it about a metre.
		body.mass = 40f;
		var capsule = root.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1.5f, 0);
		capsule.height = 3f;
		capsule.radius = 1f;

		// The attack reach in front of the body; the camera looks at its CameraCenter.
		var attack = At("AttackCheckCollider", new Vector3(0, 1.5f, 1.5f), root.transform);
		attack.tag = "AttackCheckCollider";
		var reach = attack.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 2f;
		At("CameraCenter", new Vector3(0, 2f, 1.5f), attack.transform);

		var home = At("Home", new Vector3(0, 0, -4f), root.transform);

		// The model: animator, the relay of its animation events, its own collider, the mesh and the ragdoll.
		var model = At("Trex_animations(legacy)", new Vector3(0, 0.04f, 0), root.transform);
		var animator = model.AddComponent<Animator>();
		foreach (var s in States)
		{
			var events = new (float time, string method)[s.events.Length];
			for (int i = 0; i < events.Length; i++) events[i] = (s.length, s.events[i]);
			animator.AddState(s.state, s.length, s.loop, events);
		}
		foreach (string f in new[] { "SpeedX", "SpeedY" }) animator.AddParameter(f, AnimatorControllerParameterType.Float);
		// The walk and run: Run while the stick moves it (SpeedX or SpeedY not 0), Idle when both are 0.
		animator.AddFloatCondition("Idle", "Run", "SpeedX", "SpeedY");
		foreach (string b in new[] { "IsDead", "IsInWater", "IsInAir" }) animator.AddParameter(b, AnimatorControllerParameterType.Bool);
		foreach (string t in new[] { "Idle", "Attack", "Attack2", "Jump", "Eat", "Howl", "GotHit", "Dead", "BreathFire", "InAir", "JumpAndPlay" })
			animator.AddParameter(t, AnimatorControllerParameterType.Trigger);
		model.AddComponent<PlayerModel>();
		var modelBox = model.AddComponent<BoxCollider>();
		modelBox.center = new Vector3(0, 1.5f, 0);
		modelBox.size = new Vector3(1.6f, 2.8f, 4f);

		var mesh = Obj("trexMesh", model.transform).AddComponent<SkinnedMeshRenderer>();
		// The skin, and the tattoo layer over it (KTPlayer.tatooMatIndex 1).
		mesh.materials = new[] { new Material { name = "TrexSkin" }, new Material { name = "TrexTatoo" } };

		// The ragdoll's bones: kinematic bodies with their colliders off until the ragdoll takes over.
		var ragdoll = At("Bip01", new Vector3(0, 1.5f, 0), model.transform);
		var ragdollSwitcher = ragdoll.AddComponent<RagdollSwitcher>();
		foreach (var bone in new[] { ragdoll, At("Head", new Vector3(0, 0.8f, 1.6f), ragdoll.transform), At("Tail", new Vector3(0, 0, -2f), ragdoll.transform) })
		{
			bone.AddComponent<Rigidbody>().isKinematic = true;
			bone.AddComponent<BoxCollider>().enabled = false;
		}

		var throwHand = At("ThrowHand", new Vector3(0.6f, 1.8f, 1.4f), model.transform);
		var face = At("Face", new Vector3(0, 2.6f, 2f), model.transform);
		var pickup = At("FoodPickup", new Vector3(0, 2.4f, 2.2f), model.transform);
		var drop = At("FoodDrop", new Vector3(0, 0.2f, 3f), model.transform);
		var hitTarget = At("EffectHitTarget", new Vector3(0, 1.5f, 0), model.transform);
		var breathFire = Obj("BreathFire", face.transform, false);

		// Online only: the name and the health bar over the head, removed with the network parts offline.
		var nameText = Ui("NameText", root.transform).AddComponent<Text>();
		nameText.transform.localPosition = new Vector3(0, 4f, 0);
		var bar = Ui("EnergyBar", root.transform);
		bar.transform.localPosition = new Vector3(0, 3.6f, 0);
		var energyBar = bar.AddComponent<EnergyBar>();
		bar.AddComponent<EnergyBarToolkit.FilledRendererUGUI>();

		var player = root.AddComponent<KTPlayer>();
		player.model = model;
		player.terrainLayer = (1 << LayerMask.NameToLayer("Terrain")) | (1 << LayerMask.NameToLayer("Water"));
		player.enemyLayer = 1 << LayerMask.NameToLayer("Enemy");
		// Online, other players are hit too: the player stands on the Player layer.
		player.onlineEnemyLayer = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Player"));
		player.sphereRadius = 30f;
		player.minYPos = -2f;
		player.ragdollSwitcher = ragdollSwitcher;
		player.homeTransform = home.transform;
		player.faceTransform = face.transform;
		player.throwHandTransform = throwHand.transform;
		player.foodPickupLocation = pickup.transform;
		player.foodDropLocation = drop.transform;
		player.effectHitTarget = hitTarget;
		player.breathFireObj = breathFire;
		player.myRenderer = new Renderer[] { mesh };
		player.invincibilityMat = new Material { name = "Invincibility" };
		// The spells: the effects handler and the balls and shots (MagicScene).
		MagicScene.Equip(player);

		root.AddComponent<PlayerActions>();
		root.AddComponent<OfflinePlayerController>();
		root.AddComponent<PhotonView>();
		root.AddComponent<NetworkCharacter>().nameText = nameText;
		root.AddComponent<NetworkHealth>().energyBar = energyBar;
		return root;
	}
}
