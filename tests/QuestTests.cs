using System.IO;
using UnityEngine;
using Xunit;

// Quest items, through the scene the host builds and the host's commands: the player walks into each.
public class QuestTests : EngineTest
{

	KTPlayer Player { get { return GameController.SharedController().player; } }
	Camera CutSceneCamera { get { return GameController.SharedController().cutSceneCamera; } }

	static GameObject Item(string name) { return GameObject.Find("QuestItems/" + name); }

	// An offline adventure with the camera flown in; the enemies that are not guards are taken away.
	// Level 14 with 100000 points, so that no item's points bring a new level (whose notice would
	// hide the item's).
	void StartOffline()
	{
		KTPlayerPrefs.SetInt("OfflineGameStart", 5);
		Controller.UpdateCurrency(100000);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 10");
		// Other enemies and the family member away, and the family's follow zone off (a trigger 8
		// around the player that shares its rigidbody, so it would reach the items 8 early).
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
			if (e.transform.parent == null || e.transform.parent.name != "QuestItems")
				Object.Destroy(e.gameObject);
		foreach (FamilyMember f in Object.FindObjectsOfType<FamilyMember>())
			Object.Destroy(f.gameObject);
		Transform zone = Player.transform.Find("WorkerFollowCollider");
		if (zone) zone.gameObject.SetActive(false);
		host.Run("wait 0.1");
	}

	// The player, 6 before the item at z on the row and facing it, walks for the given time.
	void WalkInto(float z, float seconds = 1.5f)
	{
		Player.transform.position = new Vector3(QuestScene.LaneX, 0, z + 6);
		Player.transform.eulerAngles = new Vector3(0, 180, 0);
		host.Run("joystick 0 0.3");
		host.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		host.Run("joystick release");
	}

	int Points { get { return Controller.GetCurrency() - 100000; } }

	string Notification { get { return GameController.SharedController().uiController.uIHandler.gameUI.messagesPanel.messageText.text; } }

	// Picked up: the cut-scene camera shows it for 2 s, then it is gone.
	void AssertCutSceneThenGone(string name)
	{
		Assert.True(CutSceneCamera.gameObject.activeSelf);
		host.Run("wait 2");
		Assert.False(CutSceneCamera.gameObject.activeSelf);
		Assert.Null(Item(name));
	}

	[Fact]
	public void ABookIsUnlockedPaysAndGoesAfterTheCutScene()
	{
		StartOffline();
		WalkInto(QuestScene.BookZ);
		Assert.Equal("黑色 书 收集!", Notification);
		Assert.True(Controller.IsBookUnlocked(BookType.kBlack));
		Assert.Equal(2000, Points);
		AssertCutSceneThenGone("BlackBook");
	}

	[Fact]
	public void TheGemShowsOnlyOnceItsLastGuardDiesThenIsUnlocked()
	{
		StartOffline();
		GameObject gem = Object.FindObjectOfType<GemPlacer>().gem.gameObject;
		Assert.False(gem.activeSelf);
		Enemy[] guards = Object.FindObjectOfType<GemPlacer>().enemies;
		guards[0].Die(true);
		guards[0].Die(true);
		Assert.False(gem.activeSelf);
		guards[1].Die(true);
		Assert.True(gem.activeSelf);
		Assert.NotNull(gem.GetComponent<bl_MiniMapItem>());

		WalkInto(QuestScene.GemZ);
		Assert.Equal("蓝色 宝石 收集!", Notification);
		// The gem is unlocked when its cut scene ends.
		Assert.False(Controller.IsGemUnlocked(GemType.kBlue));
		Assert.True(CutSceneCamera.gameObject.activeSelf);
		host.Run("wait 2");
		Assert.True(Controller.IsGemUnlocked(GemType.kBlue));
		Assert.False(CutSceneCamera.gameObject.activeSelf);
		Assert.Null(GameObject.Find("QuestItems/GemPlacer/BlueGem"));
	}

	[Theory]
	[InlineData("PotionNymph", "红色 饮剂 收集!", 2000)]
	[InlineData("KeyNymph", "金色 钥匙 收集!", 200)]
	[InlineData("PointsNymph", "300 要点 收集!", 300)]
	public void ANymphGivesItsPotionKeyOrPointsThenFliesOff(string name, string message, int points)
	{
		StartOffline();
		Nymph nymph = Item(name).GetComponent<Nymph>();
		WalkInto(nymph.transform.position.z);
		Assert.Equal(message, Notification);
		Assert.Equal(points, Points);
		Assert.Equal(name == "PotionNymph", Controller.IsPotionUnlocked(PotionType.kRed));
		Assert.Equal(name == "KeyNymph", Controller.IsKeyUnlocked(KeyType.kGold));
		Assert.False(nymph.pickingObj.activeSelf);
		// After its petals (1.5 s) it rises.
		float y = nymph.transform.position.y;
		host.Run("wait 1.2");
		Assert.True(nymph.transform.position.y > y);
		AssertCutSceneThenGone(name);
	}

	[Fact]
	public void AnOtherMagicItemIsUnlockedWhenItsCutSceneEnds()
	{
		StartOffline();
		WalkInto(QuestScene.MagicItemZ);
		Assert.Equal("大锅 收集!", Notification);
		Assert.Equal(2000, Points);
		Assert.False(Controller.IsOtherMagicItemUnlocked(OtherMagicItemType.kCauldronBlue));
		AssertCutSceneThenGone("Cauldron");
		Assert.True(Controller.IsOtherMagicItemUnlocked(OtherMagicItemType.kCauldronBlue));
	}

	[Fact]
	public void ABonfireTouchedTwiceCountsOnce()
	{
		StartOffline();
		Bonfire bonfire = Item("Bonfire").GetComponent<Bonfire>();
		WalkInto(QuestScene.BonfireZ);
		Assert.Equal("领土要求！", Notification);
		Assert.True(bonfire.fireObj.activeSelf);
		host.Run("wait 2");
		Assert.Equal(1, KTPlayerPrefs.GetInt("SpawnPoint_2"));
		Assert.False(CutSceneCamera.gameObject.activeSelf);

		// Out and back in: nothing more.
		GameController.SharedController().uiController.SetMessageText("");
		WalkInto(QuestScene.BonfireZ);
		Assert.Equal("", Notification);
		Assert.False(CutSceneCamera.gameObject.activeSelf);
		// The start sound is over; only the fire's loop plays.
		AudioSource[] sounds = bonfire.gameObject.GetComponents<AudioSource>();
		Assert.Single(sounds);
		Assert.True(sounds[0].loop && sounds[0].isPlaying);
	}

	[Fact]
	public void CollectedItemsAndTheirGuardsAreGoneOnLoadAndTheMenuShowsThem()
	{
		KTPlayerPrefs.SetInt("Book_kBlack", 1);
		KTPlayerPrefs.SetInt("Gem_kBlue", 1);
		KTPlayerPrefs.SetInt("Potion_kRed", 1);
		KTPlayerPrefs.SetInt("Key_kGold", 1);
		KTPlayerPrefs.SetInt("OtherMagicItem_kCauldronBlue", 1);
		StartHost();
		host.Run("wait 1");
		host.Run("press MainPageUI.OnMagicPressed");
		host.Run("toggle toggle_items on");
		Assert.True(Build.Toggles["toggle_book_kBlack"].isOn);
		Assert.False(Build.Toggles["toggle_book_kBlue"].isOn);
		Assert.True(Build.Toggles["toggle_gem_kBlue"].isOn);
		Assert.True(Build.Toggles["toggle_key_kGold"].isOn);
		Assert.True(Build.Toggles["toggle_item_kCauldronBlue"].isOn);
		Assert.False(Build.Toggles["toggle_item_kClawRed"].isOn);

		// The items show with an offline adventure, without those collected.
		host.Run("toggle toggle_main on");
		host.Run("press MainPageUI.OnOfflineGamePressed");
		host.Run("press MainPageUI.OnStartOfflineGamePressed");
		host.Run("wait 1");
		foreach (string name in new[] { "BlackBook", "BookGuard", "PotionNymph", "KeyNymph", "Cauldron" })
			Assert.Null(Item(name));
		// The gem's guards stay, put away; the points nymph stays.
		foreach (Enemy guard in Object.FindObjectOfType<GemPlacer>().enemies)
			Assert.False(guard.gameObject.activeSelf);
		Assert.NotNull(Item("PointsNymph"));
	}

	[Fact]
	public void TheLastMagicItemAnnouncesThatAllAreCollected()
	{
		foreach (BookType t in System.Enum.GetValues(typeof(BookType))) Controller.UnlockBook(t);
		foreach (PotionType t in System.Enum.GetValues(typeof(PotionType))) Controller.UnlockPotion(t);
		foreach (OtherMagicItemType t in System.Enum.GetValues(typeof(OtherMagicItemType)))
			if (t != OtherMagicItemType.kCauldronBlue) Controller.UnlockOtherMagicItem(t);
		StartOffline();
		WalkInto(QuestScene.MagicItemZ);
		Assert.Equal("大锅 收集!", Notification);
		host.Run("wait 2");
		Assert.Equal("所有物品都已收集，现在你可以制作你的魔法了", Notification);
	}

	[Fact]
	public void AChestPaysASurpriseGivesASpellAndTheWiseCatTellsItsTipsInTurn()
	{
		StartOffline();
		WalkInto(QuestScene.ChestZ);
		Assert.Equal("宝箱: 500 要点 收集!", Notification);
		Assert.Equal(500, Points);
		AssertCutSceneThenGone("Chest");

		// The surprise was placed when the game started.
		Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kFireball));
		WalkInto(QuestScene.SurpriseZ);
		Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(Constants.MagicType.kFireball));
		Assert.True(GameController.SharedController().uiController.uIHandler.gameUI.fireballButton.gameObject.activeSelf);
		Assert.Null(GameObject.Find("Surprise(Clone)"));

		WiseObject cat = Item("WiseCat").GetComponent<WiseObject>();
		WalkInto(QuestScene.WiseCatZ);
		Assert.Equal(cat.tips[0], Notification);
		host.Run("wait 5");
		WalkInto(QuestScene.WiseCatZ);
		Assert.Equal(cat.tips[1], Notification);
	}

	[Fact]
	public void AMatchStartsWithOneChargeOfTheStartingSpellUnlessThePlayerHasSome()
	{
		StartOffline();
		SurpriseObjectController surprises = GameController.SharedController().surpriseObjectController;
		surprises.SetupStartingMagicItem(Player);
		Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(surprises.startingMagicType));
		surprises.SetupStartingMagicItem(Player);
		Assert.Equal(1, MagicSpellButton.GetMagicSpellCount(surprises.startingMagicType));
	}
}
