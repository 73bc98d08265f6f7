using UnityEngine;
using UnityEngine.UI;
using static Build;

// The quest items of GamePlayScene, in a row 10 apart behind the second spawn point (-15, 0, 0),
// where the player starts facing +z: turn round (`joystick 1 0`, `wait 2.25`, `joystick release`)
// and walk (`joystick 0 0.3`) into them one by one. Each is a trigger on the ground; the nymphs are
// solid (the player collides with them). A raptor guards the book; two guard the gem, which shows
// once both are dead. The surprise is placed when a game starts. The menu's magic page, tab
// "items", has a toggle per book, gem, key and other magic item, on once it is unlocked.
public static class QuestScene
{
	public const float LaneX = -15f;

	// Where they lie along the row (z; the spawn point is at 0).
	public const float ChestZ = -20, SurpriseZ = -30, WiseCatZ = -40, BonfireZ = -50, PointsNymphZ = -60, PotionNymphZ = -70,
		KeyNymphZ = -80, MagicItemZ = -90, BookZ = -100, GemZ = -120;

	public static void Place(GameController gc, Transform itemsPage)
	{
		var parent = Obj("QuestItems", gc.magicItemsParent.transform).transform;
		EngineHost.BeginAssets();
		var mapGraphic = Obj("MapItemGraphic");
		EngineHost.EndAssets();

		var chest = Item("Chest", "Chest", ChestZ, parent).AddComponent<Chest>();
		chest.points = 500;

		// The surprise is placed when a game starts.
		var surprises = Obj("SurpriseObjectController").AddComponent<SurpriseObjectController>();
		EngineHost.BeginAssets();
		var surprise = Item("Surprise", "SurpriseObject", 0, null).AddComponent<SurpriseObject>();
		surprise.magicType = Constants.MagicType.kFireball;
		EngineHost.EndAssets();
		surprises.surprisePrefabs = new[] { surprise };
		surprises.surprisePoints = new[] { At("SurprisePoint", new Vector3(LaneX, 0, SurpriseZ), parent).transform };
		surprises.startingMagicType = Constants.MagicType.kFireball;
		gc.surpriseObjectController = surprises;

		var cat = Item("WiseCat", "WiseCat", WiseCatZ, parent).AddComponent<WiseObject>();
		cat.tips = new[] { "喝水可以补充你的口渴", "吃东西可以补充你的饥饿", "点燃篝火，死后从那里重生" };

		var bonfire = Item("Bonfire", "Bonfire", BonfireZ, parent).AddComponent<Bonfire>();
		bonfire.spawnPointNumber = 2;
		bonfire.fireObj = Obj("Fire", bonfire.transform);
		bonfire.bonFireStartClip = AudioClip.Create("BonfireStart", 44100, 1, 44100, false);
		bonfire.bonFireLoopClip = AudioClip.Create("BonfireLoop", 44100 * 4, 1, 44100, false);
		bonfire.miniMapGraphicPrefab = mapGraphic;
		bonfire.miniMapIcon = new Sprite { name = "map_bonfire" };

		MakeNymph("PointsNymph", PointsNymphZ, parent, mapGraphic, PickUpType.kPoints).freePoints = 300;
		MakeNymph("PotionNymph", PotionNymphZ, parent, mapGraphic, PickUpType.kPotion).potionType = PotionType.kRed;
		MakeNymph("KeyNymph", KeyNymphZ, parent, mapGraphic, PickUpType.kKey).keyType = KeyType.kGold;

		var magicItemObj = Item("Cauldron", "OtherMagicItem", MagicItemZ, parent);
		MapItem(magicItemObj, mapGraphic, "map_blue");
		var magicItem = magicItemObj.AddComponent<OtherMagicItem>();
		magicItem.type = OtherMagicItemType.kCauldronBlue;
		magicItem.guardingEnemies = new Enemy[0];

		var bookObj = Item("BlackBook", "Book", BookZ, parent);
		MapItem(bookObj, mapGraphic, "book_black");
		var book = bookObj.AddComponent<Book>();
		book.type = BookType.kBlack;
		book.enemies = new[] { Guard("BookGuard", new Vector3(LaneX + 4, 0, BookZ), parent, mapGraphic) };

		// The gem is shown by its placer once both guards are dead.
		var placer = At("GemPlacer", new Vector3(LaneX, 0, GemZ), parent).AddComponent<GemPlacer>();
		var gem = Item("BlueGem", "Gem", GemZ, placer.transform).AddComponent<Gem>();
		gem.type = GemType.kBlue;
		gem.miniMapGraphicPrefab = mapGraphic;
		gem.miniMapIcon = new Sprite { name = "map_gem_blue" };
		placer.gem = gem;
		placer.enemies = new[] { Guard("GemGuard1", new Vector3(LaneX + 4, 0, GemZ), parent, mapGraphic),
			Guard("GemGuard2", new Vector3(LaneX - 4, 0, GemZ), parent, mapGraphic) };

		// ---- the menu: magic page, tab "items" ----
		var row = Ui("QuestItems", itemsPage).transform;
		foreach (BookType t in System.Enum.GetValues(typeof(BookType)))
			Toggle("toggle_book_" + t, row, null).gameObject.AddComponent<BookUIItem>().type = t;
		foreach (GemType t in System.Enum.GetValues(typeof(GemType)))
			Toggle("toggle_gem_" + t, row, null).gameObject.AddComponent<GemItemUI>().type = t;
		foreach (KeyType t in System.Enum.GetValues(typeof(KeyType)))
			Toggle("toggle_key_" + t, row, null).gameObject.AddComponent<KeyItemUI>().type = t;
		foreach (OtherMagicItemType t in System.Enum.GetValues(typeof(OtherMagicItemType)))
			Toggle("toggle_item_" + t, row, null).gameObject.AddComponent<OtherMagicUIItem>().type = t;
	}

	// An item on the lane: a trigger box 2 wide, 2 high, resting on the ground.
	static GameObject Item(string name, string tag, float z, Transform parent)
	{
		var go = At(name, new Vector3(LaneX, 0, z), parent);
		go.tag = tag;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(2, 2, 2);
		return go;
	}

	// A raptor that stands by its item (it wakes and bites when the player comes near).
	static Enemy Guard(string name, Vector3 place, Transform parent, GameObject graphic)
	{
		var enemy = EnemyPrefabs.Build(name, new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, 300, true, false, false, parent).GetComponent<Enemy>();
		enemy.transform.position = place;
		enemy.graphicPrefab = graphic;
		enemy.icon = new Sprite { name = "map_raptor" };
		enemy.isColliderTriggerEnemy = true;
		enemy.canColliderTriggerEnemyBeAttacked = true;
		return enemy;
	}

	static void MapItem(GameObject go, GameObject graphic, string icon)
	{
		var placer = go.AddComponent<MiniMapItemPlacer>();
		placer.miniMapGraphicPrefab = graphic;
		placer.miniMapIcon = new Sprite { name = icon };
	}

	// A nymph holding its pickup: a solid body 4 wide (its wings) with the model's animator (idle, then blowing petals
	// for 1.5 s before it flies off) and its renderer.
	static Nymph MakeNymph(string name, float z, Transform parent, GameObject graphic, PickUpType kind)
	{
		var go = At(name, new Vector3(LaneX, 0, z), parent);
		go.tag = "Nymph";
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1.5f, 0);
		box.size = new Vector3(4, 3, 2);
		var model = At("NymphModel", go.transform.position, go.transform);
		var animator = model.AddComponent<Animator>();
		animator.AddState("Idle", 2f, true);
		animator.AddState("BlowPetals", 1.5f, false, (1.5f, "BlowPetalsComplete"));
		animator.AddParameter("BlowPetals", AnimatorControllerParameterType.Trigger);
		At("Body", go.transform.position + new Vector3(0, 1.5f, 0), model.transform).AddComponent<MeshRenderer>();
		var picking = At("Pickup", go.transform.position + new Vector3(0, 1, 0.5f), go.transform);
		MapItem(go, graphic, "nymph");
		var nymph = go.AddComponent<Nymph>();
		nymph.pickUpType = kind;
		nymph.pickingObj = picking;
		nymph.guardingEnemies = new Enemy[0];
		return nymph;
	}
}
