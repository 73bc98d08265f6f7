using DigitalRuby.ThunderAndLightning;
using UnityEngine;
using UnityEngine.AI;

// The small components, one of each, where `wait` then `objects` shows what they do: the corner markers
// move to the camera's bottom corners, the bot wanders on the ground, the crate spins on it, the fragment is
// gone once it is no longer seen, the start-delete object is gone, the gem waits hidden for its guards, the
// player keeps only its adult model, the timed objects and the bullet are gone within 4 s. The scene joins a
// PUN room: a box comes near the spawn, another 5 over the last point clicked (at first the origin, so the
// click at the screen's centre, `mouse down` then `mouse up`, removes it).
public static class ComponentsScene
{
	public const string Name = "Components";

	public static void Build()
	{
		EngineHost.BeginAssets();
		var mapGraphic = new GameObject("Map Icon");
		EngineHost.EndAssets();

		var camera = global::Build.At("Main Camera", new Vector3(0, 5, -10));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<InputToEvent>();

		Place("Corner Left", 0, 0).AddComponent<bord>().type = 1;
		Place("Corner Right", 0, 0).AddComponent<bord>().type = 2;

		var queued = Place("Queue Renderer", -6, 0);
		queued.AddComponent<MeshRenderer>().material = new Material { name = "Queue Material" };
		queued.AddComponent<FixShaderQueue>();
		var projector = Place("Queue Projector", -8, 0);
		projector.AddComponent<Projector>().material = new Material { name = "Projector Material", renderQueue = 3000 };
		projector.AddComponent<FixShaderQueue>();

		var bot = Place("Random Bot", 10, 10);
		bot.AddComponent<NavMeshAgent>();
		bot.AddComponent<bl_RandomBot>();

		var fragment = Place("Fragment", 2, 4);
		fragment.AddComponent<MeshRenderer>();
		fragment.AddComponent<BreakableFragment>();
		fragment.AddComponent<SceneLooksAway>();
		var nymph = Place("Nymph Renderer", 4, 4);
		nymph.AddComponent<SkinnedMeshRenderer>();
		nymph.AddComponent<NymphRenderer>();

		Place("Start Delete", 6, 4).AddComponent<OnStartDelete>();
		Place("Prefab Link", 8, 4).AddComponent<BreakPrefabConnection>();

		global::Build.At("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		var crate = Place("Crate", -2, 6);
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>();
		Place("Demo Path", -4, 6).AddComponent<DemoPathScript>().Crate = crate;

		var effect = Place("Magic Effect", -6, 6);
		effect.AddComponent<EffectSettings>();
		global::Build.Obj("Collision Sender", effect.transform).AddComponent<OnStartSendCollision>();

		Place("Invader", -8, 6).AddComponent<InvadingEnemy>();
		Place("Lightning Bolt", -10, 6).AddComponent<KTLightningBoltScript>();

		Place("Dead Time", -8, 2).AddComponent<DeadTime>();
		Place("Destroy Me", -6, 2).AddComponent<destroyMe>().deathtimer = 3;
		Place("Destroy Object", -4, 2).AddComponent<DestroyObject>().destroyDelay = 4;
		Place("Bullet", -2, 2).AddComponent<Bullet>();

		BuildPlayer();
		BuildGemPlacer();
		BuildPunSamples();

		var marker = Place("Map Marker", 6, 8).AddComponent<MiniMapItemPlacer>();
		marker.miniMapGraphicPrefab = mapGraphic;
		marker.miniMapIcon = new Sprite { name = "Map Marker Icon" };

		var bosses = Place("Boss Group", 8, 8);
		global::Build.Obj("Boss", bosses.transform).AddComponent<EnemyBoss>().bossType = Constants.EnemyBossType.kBossSpider;
		bosses.AddComponent<BossGroup>();
	}

	static GameObject Place(string name, float x, float z)
	{
		return global::Build.At(name, new Vector3(x, 0, z));
	}

	// A box anyone in the room removes by clicking it, made on joining 2 from the spawn and by the view
	// allocator once the scene is in the room.
	static void BuildPunSamples()
	{
		EngineHost.BeginAssets();
		var box = new GameObject("Box");
		box.AddComponent<BoxCollider>();
		box.AddComponent<OnClickDestroy>();
		EngineHost.EndAssets();
		EngineHost.RegisterAsset(box.name, box);
		var onJoined = Place("On Joined", 4, 0).AddComponent<OnJoinedInstantiate>();
		onJoined.SpawnPosition = onJoined.transform;
		onJoined.PrefabsToInstantiate = new[] { box };
		var allocator = Place("View Allocator", 2, 0).AddComponent<ManualPhotonViewAllocator>();
		allocator.Prefab = box;
		allocator.GetComponent<PhotonView>().viewID = 1;
		allocator.gameObject.AddComponent<SceneJoinsRoom>();
	}

	// The player with a child and an adult model; the switcher keeps the adult one. KTPlayer itself is
	// off here (it starts with the offline adventure); its Awake still runs, as Unity's does.
	static void BuildPlayer()
	{
		var player = Place("Player", 0, 8);
		var switcher = player.AddComponent<PlayerModelSwitcher>();
		foreach (string age in new[] { "Child", "Adult" })
		{
			var model = global::Build.Obj(age + " Model", player.transform);
			var details = model.AddComponent<ModelDetails>();
			details.throwHandTransform = global::Build.Obj(age + " Hand", model.transform).transform;
			details.faceTransform = global::Build.Obj(age + " Face", model.transform).transform;
			details.pickupLocation = global::Build.Obj(age + " Pickup", model.transform).transform;
			details.dropLocation = global::Build.Obj(age + " Drop", model.transform).transform;
			details.effectHitTarget = global::Build.Obj(age + " Hit Target", model.transform).transform;
			details.modelRenderer = new Renderer[] { global::Build.Obj(age + " Body", model.transform).AddComponent<SkinnedMeshRenderer>() };
			details.tatooMatIndex = age == "Adult" ? 1 : 0;
			if (age == "Adult") switcher.adultModel = details;
			else switcher.childModel = details;
		}
		player.AddComponent<KTPlayer>().enabled = false;
	}

	// A blue gem guarded by two enemies: hidden until both have died (or for good once it is unlocked).
	static void BuildGemPlacer()
	{
		var placer = Place("Gem Placer", 2, 10).AddComponent<GemPlacer>();
		placer.gem = Place("Gem", 2, 12).AddComponent<Gem>();
		placer.gem.type = GemType.kBlue;
		placer.enemies = new[] { Place("Guard 1", 0, 12).AddComponent<Enemy>(), Place("Guard 2", 4, 12).AddComponent<Enemy>() };
	}
}

// Stands in for the camera turning away: after a second the object's renderer is no longer seen.
public class SceneLooksAway : MonoBehaviour
{
	public float delay = 1f;

	void Update()
	{
		delay -= Time.deltaTime;
		if (delay > 0) return;
		GetComponent<Renderer>().enabled = false;
		enabled = false;
	}
}

// Stands in for the online start: creates a room through the PUN stand-in (connecting first unless the menu
// has, leaving first the room of an earlier load) and, once in it, asks the allocator on its object for a
// view of its own.
public class SceneJoinsRoom : MonoBehaviour
{
	void Start()
	{
		if (PhotonNetwork.room != null) PhotonNetwork.LeaveRoom(false);
		else if (PhotonNetwork.connectedAndReady) OnConnectedToMaster();
		else PhotonNetwork.ConnectUsingSettings("1");
	}

	void OnConnectedToMaster()
	{
		PhotonNetwork.CreateRoom(null, new RoomOptions(), TypedLobby.Default);
	}

	void OnJoinedRoom()
	{
		GetComponent<ManualPhotonViewAllocator>().AllocateManualPhotonView();
	}
}
