/*
 * Builds the whole game scene in code, as Unity's scene file would. It creates objects through the
 * Build helpers (Obj, At, Ui, Panel, Button, Label, Toggle), adds components and fills their
 * fields. It hands the objects other parts need to GameController, whose fields are all set before
 * the scene placers (Enemies, BossScene, FoodScene, QuestScene, FamilyScene) run at the end. Every
 * prefab is built between EngineHost.BeginAssets and EndAssets, and each Button takes a
 * "Type.Method" name along with its handler.
 */
using System;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// GamePlayScene (also loaded as "MenuScene"): the world the game starts in and its whole UI, wired as
// the scene in Unity would be. The menu shows at start; the game UI, popups and other pages are hidden.
public static class GamePlayScene
{
	/// <summary>
	/// The order matters in places: MoreGamesDownloader must exist before GameController wakes, and
	/// the GameController block comes before the placers, since FoodScene.Place walks
	/// gc.spawnPoints and would find them unset if it ran earlier.
	/// </summary>
	public static void Create()
	{
		// Wakes before GameController, whose Awake calls MoreGamesDownloader.Init.
		Obj("MoreGamesDownloader").AddComponent<MoreGamesDownloader>();
		// Kept in gc and filled bit by bit: the enemy generator, ambush and scoring controller are
		// given to it as they are made, and the rest in the GameController block near the end.
		var gc = Obj("GameController").AddComponent<GameController>();

		// ---- the world ----
		var cam = At("Main Camera", new Vector3(0, 5, -10));
		// The MainCamera tag is what Unity's Camera.main looks up, so this is the camera that
		// Camera.main returns.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		// Two views are given, a back view (targetPos and targetRotation) and a top view
		// (topTargetPos and topTargetRotation), besides a far, high starting pose. The game
		// screen's CameraSwitchButton and CameraResetButton call this component's SwitchCamera and
		// ResetCamera.
		var ktCamera = cam.AddComponent<KTCamera>();
		ktCamera.speed = 2f;
		ktCamera.startingLocalPos = new Vector3(0, 30, -40);
		ktCamera.startingLocalAngles = new Vector3(30, 0, 0);
		ktCamera.targetPos = new Vector3(0, 3, -7);
		ktCamera.targetRotation = new Vector3(12, 0, 0);
		ktCamera.topTargetPos = new Vector3(0, 12, -4);
		ktCamera.topTargetRotation = new Vector3(60, 0, 0);
		cam.AddComponent<MouseOrbitImproved>();
		cam.AddComponent<CameraLookAt>();
		// The PathManager sits on an empty CameraPath object, and no waypoints are added to it
		// here.
		cam.AddComponent<splineMove>().pathContainer = Obj("CameraPath").AddComponent<PathManager>();

		// Passing false makes it hidden at start, like the false panels below. It is handed to
		// gc.cutSceneCamera.
		var cutSceneCamera = Obj("CutSceneCamera", null, false).AddComponent<Camera>();
		// Pitched 50 degrees down and turned -30 degrees, it is given to gc.shadowsLight.
		var light = Obj("Directional Light").AddComponent<Light>();
		light.transform.eulerAngles = new Vector3(50, -30, 0);

		// The ground: flat land 1000 across, its top at y 0, tagged Terrain on the terrain layer.
		var ground = At("Terrain", new Vector3(0, -0.5f, 0));
		ground.tag = "Terrain";
		// Terrain is one of the two layers in the placement mask that Enemies builds, so generated
		// enemies and ambushes are placed on this box.
		ground.layer = LayerMask.NameToLayer("Terrain");
		ground.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

		// A lake east of the spawn points, its surface at the ground's height, on Unity's Water layer.
		var lake = At("Lake", new Vector3(60, -0.5f, 0));
		// The box is 30 by 1.2 by 30 about (60, -0.5, 0), so it spans x 45 to 75, z -15 to 15 and
		// y -1.1 to 0.1. Water is the mask's other layer, so enemies can be placed on the lake
		// too.
		lake.tag = "Water";
		lake.layer = LayerMask.NameToLayer("Water");
		lake.AddComponent<BoxCollider>().size = new Vector3(30, 1.2f, 30);
		// Two components named Water are added: the game's own Water and Unity Standard Assets'
		// Water.
		lake.AddComponent<Water>();
		lake.AddComponent<UnityStandardAssets.Water.Water>();

		// Where the player may start: a row on the ground, 10 apart.
		var spawnParent = Obj("SpawnPoints").transform;
		// The same array goes to both gc.spawnPoints and gc.nearerSpawnPoints, so both fields
		// refer to these six points.
		var spawnPoints = new PlayerSpawnPoint[6];
		// x = i * 10 - 25 gives -25, -15, -5, 5, 15, 25, all at y 0 and z 0.
		for (int i = 0; i < spawnPoints.Length; i++)
			spawnPoints[i] = At("SpawnPoint" + (i + 1), new Vector3(i * 10 - 25, 0, 0), spawnParent).AddComponent<PlayerSpawnPoint>();

		// The area around the player where enemies wake: a trigger that follows the player once a
		// game starts (the scene's one SmoothFollow, which GameController gives the player).
		var enemyArea = Obj("EnemyGeneratorTrigger");
		enemyArea.tag = "EnemyGeneratorTrigger";
		// Ignore Raycast is Unity's built-in layer for objects that raycasts skip by default, so
		// this 60-radius sphere doesn't stop rays aimed at the ground or at enemies.
		enemyArea.layer = LayerMask.NameToLayer("Ignore Raycast");
		enemyArea.AddComponent<SphereCollider>().isTrigger = true;
		// GetComponent returns the collider added on the line above, since it is the object's only
		// SphereCollider.
		enemyArea.GetComponent<SphereCollider>().radius = 60f;
		// No target is set here. Enemies parks the object at y -1000 until the follow takes it to
		// the player.
		enemyArea.AddComponent<SmoothFollow>();
		gc.enemyGenerator = Obj("EnemyGenerator").AddComponent<EnemyGenerator>();
		// Both are set up in Enemies: what the generator places and how far away, and the ambush's
		// raptor, count and delay.
		gc.amubshController = Obj("AmbushController").AddComponent<AmbushController>();

		// The mini map's camera rides above that trigger, so it follows the player from above.
		var miniMapCamera = At("MiniMapCamera", new Vector3(0, 100, 0), enemyArea.transform);
		// Pitched 90 degrees, it looks straight down. The Camera starts disabled, and bl_MiniMap
		// on the same object is given to gc.smallMiniMap.
		miniMapCamera.transform.eulerAngles = new Vector3(90, 0, 0);
		miniMapCamera.AddComponent<Camera>().enabled = false;
		var smallMiniMap = miniMapCamera.AddComponent<bl_MiniMap>();

		var fullMapCamera = At("FullMapCamera", new Vector3(0, 300, 0)).AddComponent<Camera>();
		fullMapCamera.transform.eulerAngles = new Vector3(90, 0, 0);
		fullMapCamera.orthographic = true;
		// orthographicSize is half the view's height, so 250 shows 500 units of the 1000-unit
		// ground from 300 up. The camera starts disabled and is given to the full-screen map.
		fullMapCamera.orthographicSize = 250;
		fullMapCamera.enabled = false;

		// Handed to gc.arrow.
		var arrow = Obj("Arrow").AddComponent<BackAndForth>();

		var soundManager = Obj("SoundManager").AddComponent<SoundManager>();
		// Each public AudioClip field of SoundManager gets a 1-second mono clip at 44100 Hz (44100
		// samples, no data written), named after the field without "Clip". So a field named
		// hitClip gives a clip named "hit", and no sound field is left null.
		foreach (var f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(soundManager, AudioClip.Create(f.Name.Replace("Clip", ""), 44100, 1, 44100, false));

		var bossAndClan = Obj("BossAndClanController").AddComponent<BossAndClanController>();
		// Empty arrays rather than null, so code that loops over the boss, clan and water data
		// finds no entries instead of a null array.
		bossAndClan.normalBossesData = new BossEnemyData[0];
		bossAndClan.clanBossesData = new BossEnemyData[0];
		bossAndClan.superBossesData = new BossEnemyData[0];
		bossAndClan.myClanData = new MyClanData[0];
		bossAndClan.waterEnemiesData = new WaterEnemyData[0];
		bossAndClan.waterPoints = new Transform[0];
		bossAndClan.spawnPointsParent = Obj("BossSpawnPoints").transform;
		// The family member it places (the "Family members" issue gives it its parts).
		EngineHost.BeginAssets();
		// It is built between BeginAssets and EndAssets, as every prefab in this method is.
		bossAndClan.familyMemberPrefab = Obj("FamilyMember").AddComponent<FamilyMember>();
		EngineHost.EndAssets();

		var tutorial = Obj("TutorialController").AddComponent<TutorialController>();
		// Both are handed to gc as tutorialController and familyController.
		var family = Obj("FamilyController").AddComponent<FamilyController>();

		// ---- the UI ----
		var canvas = Ui("Canvas", null).transform;
		var uiController = Obj("UIController", canvas).AddComponent<UIController>();
		// UIController and UIHandler share one object under the canvas, and UIController.uIHandler
		// points at its sibling.
		var uiHandler = uiController.gameObject.AddComponent<UIHandler>();
		// Parent of the menu, game and game-over panels, and handed to gc.defaultUI.
		var defaultUI = Ui("DefaultUI", canvas);

		// Panel's third argument sets the panel's starting visibility, so only the menu is shown
		// at start.
		var menuUI = Panel("MenuUI", defaultUI.transform, true).AddComponent<MenuUI>();
		var gameUI = Panel("GameUI", defaultUI.transform, false).AddComponent<GameUI>();
		var gameOverUI = Panel("GameOverUI", defaultUI.transform, false).AddComponent<GameOverUI>();
		uiController.uIHandler = uiHandler;
		uiHandler.menuUI = menuUI;
		// The handler gets the menu and game panels. The game-over panel reaches gc only as
		// gameOverUITransform.
		uiHandler.gameUI = gameUI;

		var popup = Panel("Popup", canvas, false).AddComponent<Popup>();
		popup.messageText = Label("MessageText", popup.transform);
		// Popup keeps its three buttons as GameObjects. The string names the button's handler as
		// "Type.Method", the same form that the more-games page registers by hand in Controls.
		popup.okButton = Button("OkButton", popup.transform, "Popup.OnOkPressed", popup.OnOkPressed).gameObject;
		popup.yesButton = Button("YesButton", popup.transform, "Popup.OnYesPressed", popup.OnYesPressed).gameObject;
		popup.noButton = Button("NoButton", popup.transform, "Popup.OnNoPressed", popup.OnNoPressed).gameObject;

		var twoButtonPopup = Panel("TwoButtonPopup", canvas, false).AddComponent<TwoButtonPopup>();
		twoButtonPopup.messageText = Label("MessageText", twoButtonPopup.transform);
		// TwoButtonPopup keeps no reference to its buttons. They only carry its handlers.
		Button("YesButton", twoButtonPopup.transform, "TwoButtonPopup.OnYesPressed", twoButtonPopup.OnYesPressed);
		Button("NoButton", twoButtonPopup.transform, "TwoButtonPopup.OnNoPressed", twoButtonPopup.OnNoPressed);

		var gameQuit = Obj("GameQuit", canvas).AddComponent<GameQuit>();
		// The quit question lives in a hidden child panel. The game screen's GameQuitButton calls
		// ShowPopup.
		gameQuit.exitPopup = Panel("ExitPopup", gameQuit.transform, false);
		Label("Text", gameQuit.exitPopup.transform, "Do you want to quit?");
		Button("YesButton", gameQuit.exitPopup.transform, "GameQuit.YesPressed", gameQuit.YesPressed);
		Button("NoButton", gameQuit.exitPopup.transform, "GameQuit.NoPressed", gameQuit.NoPressed);

		var characterEditor = Panel("CharacterEditor", canvas, false).AddComponent<CharacterEditor>();
		// Three skins and three tattoos, named Skin1 to Skin3 and Tatoo1 to Tatoo3, one for each
		// of the three choices that Choices builds below.
		characterEditor.mats = new Material[3];
		characterEditor.tatooTextures = new Texture[3];
		for (int i = 0; i < 3; i++)
		{
			characterEditor.mats[i] = new Material { name = "Skin" + (i + 1) };
			characterEditor.tatooTextures[i] = new Texture { name = "Tatoo" + (i + 1) };
		}
		// The count 3 matches the mats and tatooTextures arrays.
		Choices("Skins", characterEditor.transform, "CharacterEditor.OnSkinPressed", 3, characterEditor.OnSkinPressed);
		Choices("Tatoos", characterEditor.transform, "CharacterEditor.OnTatooPressed", 3, characterEditor.OnTatooPressed);
		Button("CloseButton", characterEditor.transform, "CharacterEditor.OnClosePressed", characterEditor.OnClosePressed);

		// The full map: shown with the menu's map page, and hidden with the menu.
		var fullMap = Panel("FullScreenMap", menuUI.transform, false).AddComponent<FullScreenMap>();
		var icons = Ui("Icons", fullMap.transform).GetComponent<RectTransform>();
		// The icon area is 800 by 600. The player's icon goes under it, and the map icons made
		// from the prefab built below go there too.
		icons.sizeDelta = new Vector2(800, 600);
		fullMap.iconsParent = icons;
		fullMap.playerIconRect = Ui("PlayerIcon", icons).GetComponent<RectTransform>();
		fullMap.fullScreenMapCamera = fullMapCamera;
		EngineHost.BeginAssets();
		var iconPrefab = Ui("MapIcon", null).AddComponent<bl_IconItem>();
		iconPrefab.gameObject.AddComponent<Image>();
		// The icon's info label starts hidden (the last argument false).
		iconPrefab.InfoText = Label("InfoText", iconPrefab.transform, "", false);
		EngineHost.EndAssets();
		fullMap.buttonItemPrefab = iconPrefab;

		// It starts hidden and is handed to gc.fadeInfadeOut.
		var fade = Obj("FadeInFadeOut", canvas, false).AddComponent<FadeInFadeOut>();

		var matchMakerPopup = Panel("MatchMakerPopup", canvas, false).AddComponent<MatchMakerPopup>();
		matchMakerPopup.statusText = Label("StatusText", matchMakerPopup.transform);
		// The timer, refresh and close controls start hidden, and only the status text shows when
		// the popup opens.
		matchMakerPopup.timerText = Label("TimerText", matchMakerPopup.transform, "", false);
		matchMakerPopup.refreshButton = Button("RefreshButton", matchMakerPopup.transform, "MatchMakerPopup.OnRefreshPressed", matchMakerPopup.OnRefreshPressed, false);
		matchMakerPopup.closeButton = Button("CloseButton", matchMakerPopup.transform, "MatchMakerPopup.OnClosePressed", matchMakerPopup.OnClosePressed, false);

		var matchMaker = Obj("PhotonMatchMaker").AddComponent<PhotonMatchMaker>();
		// It shares the match maker's object.
		matchMaker.gameObject.AddComponent<NetworkFoodConfigurer>();
		matchMaker.matchMakerPopup = matchMakerPopup;
		// The log label sits directly on the canvas and starts hidden.
		matchMaker.logText = Label("PhotonLog", canvas, "", false);
		// The network enemies the master places as a match starts: a raptor and a deer in Resources, in
		// turn on four points 25 ahead of the spawn row.
		EngineHost.BeginAssets();
		// The same dimensions and numbers as the offline raptor and deer built in Enemies.
		var networkRaptor = EnemyPrefabs.Build("Raptor", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, 300, true, true);
		var networkDeer = EnemyPrefabs.Build("Deer", new Vector3(1f, 1.6f, 2f), 20, 30, 0, 350, false, true);
		EngineHost.EndAssets();
		// These names are the ones enemyPrefabNames lists below, so a name changed here must
		// change there too.
		EngineHost.RegisterAsset("Network/Raptor", networkRaptor);
		EngineHost.RegisterAsset("Network/Deer", networkDeer);
		var networkEnemies = matchMaker.gameObject.AddComponent<NetworkEnemyGenerator>();
		networkEnemies.enemyPrefabNames = new[] { "Network/Raptor", "Network/Deer" };
		// Four points, matching the loop below.
		networkEnemies.enemySpawnPoints = new Transform[4];
		var networkEnemyPoints = Obj("NetworkEnemySpawnPoints").transform;
		for (int i = 0; i < 4; i++)
			networkEnemies.enemySpawnPoints[i] = At("NetworkEnemySpawnPoint" + (i + 1), new Vector3(i * 15 - 22.5f, 0, 25), networkEnemyPoints).transform;
		// An online match's score goes to it when the match ends.
		gc.scoringController = Obj("ScoringController").AddComponent<ScoringController>();

		// ---- the menu ----
		menuUI.gameUI = gameUI;
		menuUI.characterEditor = characterEditor;
		menuUI.popup = popup;
		menuUI.twoButtonPopup = twoButtonPopup;
		menuUI.gameOverUI = gameOverUI;
		// The MenuA part starts hidden and holds only its close button.
		menuUI.menuAObj = Ui("MenuA", menuUI.transform, false);
		Button("CloseButton", menuUI.menuAObj.transform, "MenuUI.OnClosePressed", menuUI.OnClosePressed);

		// Seven pages. Only page_main starts shown, and the magic, map and more-games pages get no
		// page component here.
		var main = Panel("page_main", menuUI.transform, true).AddComponent<MainPageUI>();
		var upgrades = Panel("page_upgrades", menuUI.transform, false).AddComponent<UpgradesUI>();
		var magicPage = Panel("page_magic", menuUI.transform, false);
		var mapPage = Panel("page_map", menuUI.transform, false);
		var getPoints = Panel("page_getpoints", menuUI.transform, false).AddComponent<GetPointsUI>();
		var moreGamesPage = Panel("page_moregames", menuUI.transform, false);
		var settings = Panel("page_settings", menuUI.transform, false).AddComponent<SettingsUI>();
		menuUI.mainPageUI = main;
		menuUI.upgradesUI = upgrades;
		menuUI.getPointsUI = getPoints;
		menuUI.settingsUI = settings;

		// The bottom bar: one toggle per page, in the pages' order.
		var bottom = Ui("BottomBar", menuUI.transform).AddComponent<BottomToggleGroup>();
		// The ToggleGroup sits on the bar itself, so the toggles below form one group in which
		// only one can be on.
		var bottomGroup = bottom.gameObject.AddComponent<ToggleGroup>();
		// The index of each page here matches the order of the toggles created below, from main to
		// settings.
		bottom.pages = new[] { main.gameObject, upgrades.gameObject, magicPage, mapPage, getPoints.gameObject, moreGamesPage, settings.gameObject };
		bottom.miniFullMap = fullMap.gameObject;
		// The fourth argument true turns this toggle on at start, matching page_main being the one
		// page shown.
		main.mainToggle = Toggle("toggle_main", bottom.transform, bottomGroup, true);
		Toggle("toggle_upgrades", bottom.transform, bottomGroup);
		main.magicToggle = Toggle("toggle_magic", bottom.transform, bottomGroup);
		// The map toggle goes to gc.mapToggle.
		var mapToggle = Toggle("toggle_map", bottom.transform, bottomGroup);
		main.getPointsToggle = Toggle("toggle_getpoints", bottom.transform, bottomGroup);
		// One toggle is stored in both MainPageUI and MenuUI.
		main.moreGamesToggle = menuUI.moreGamesToggle = Toggle("toggle_moregames", bottom.transform, bottomGroup);
		Toggle("toggle_settings", bottom.transform, bottomGroup);

		// Main page.
		main.menuUI = menuUI;
		main.characterEditor = characterEditor;
		main.getPointsObj = getPoints.gameObject;
		main.moreGamesObj = moreGamesPage;
		main.nameTextField = Field("NameField", main.transform, "MainPageUI.OnEndEditName", main.OnEndEditName);
		main.levelText = Label("LevelText", main.transform);
		main.gameTitleText = Label("TitleText", main.transform);
		main.totalAdventurePointsText = Label("PointsText", main.transform);
		main.mainItemsObj = Ui("MainItems", main.transform);
		var items = main.mainItemsObj.transform;
		Button("EditButton", items, "MainPageUI.OnEditorPressed", main.OnEditorPressed);
		Button("OnlineButton", items, "MainPageUI.OnOnlineGamePressed", main.OnOnlineGamePressed);
		Button("OfflineButton", items, "MainPageUI.OnOfflineGamePressed", main.OnOfflineGamePressed);
		Button("BattleButton", items, "MainPageUI.OnBattlePressed", main.OnBattlePressed);
		Button("2XButton", items, "MainPageUI.On2XPressed", main.On2XPressed);
		Button("GetPointsButton", items, "MainPageUI.OnGetPointsPressed", main.OnGetPointsPressed);
		Button("MagicButton", items, "MainPageUI.OnMagicPressed", main.OnMagicPressed);
		Button("MoreGamesButton", items, "MainPageUI.OnMoreGamesPressed", main.OnMoreGamesPressed);
		Button("RateUsButton", items, "MenuUI.OnRateUsPressed", menuUI.OnRateUsPressed);
		// The offline start and back buttons sit in a hidden group, apart from the main items.
		main.offlineItemsObj = Ui("OfflineItems", main.transform, false);
		Button("StartButton", main.offlineItemsObj.transform, "MainPageUI.OnStartOfflineGamePressed", main.OnStartOfflineGamePressed);
		Button("BackButton", main.offlineItemsObj.transform, "MainPageUI.OnOfflineBackPressed", main.OnOfflineBackPressed);
		// The battle start and back buttons sit in their own hidden group too.
		main.battleItemsObj = Ui("BattleItems", main.transform, false);
		Button("StartButton", main.battleItemsObj.transform, "MainPageUI.OnStartBattlesGamePressed", main.OnStartBattlesGamePressed);
		Button("BackButton", main.battleItemsObj.transform, "MainPageUI.OnBattlesBackPressed", main.OnBattlesBackPressed);

		// Upgrades page: the player's stats.
		upgrades.levelText = Label("LevelText", upgrades.transform);
		upgrades.strengthText = Label("StrengthText", upgrades.transform);
		upgrades.attackText = Label("AttackText", upgrades.transform);
		upgrades.speedText = Label("SpeedText", upgrades.transform);
		upgrades.staminaText = Label("StaminaText", upgrades.transform);
		// Its tabs (stats, skins).
		var upgradeTabs = Ui("UpgradeTabs", upgrades.transform).AddComponent<PageToggleGroupOld>();
		var upgradeGroup = upgradeTabs.GetComponent<ToggleGroup>();
		Toggle("toggle_stats", upgradeTabs.transform, upgradeGroup, true);
		Toggle("toggle_skins", upgradeTabs.transform, upgradeGroup);
		upgradeTabs.pages = new[] { Panel("page_stats", upgrades.transform, true), Panel("page_skins", upgrades.transform, false) };
		upgradeTabs.miniFullMap = fullMap.gameObject;

		// Magic page and its tabs (spells, items).
		var magicTabs = Ui("MagicTabs", magicPage.transform).AddComponent<PageToggleGroup>();
		var magicGroup = magicTabs.GetComponent<ToggleGroup>();
		Toggle("toggle_spells", magicTabs.transform, magicGroup, true);
		Toggle("toggle_items", magicTabs.transform, magicGroup);
		magicTabs.pages = new[] { Panel("page_spells", magicPage.transform, true), Panel("page_items", magicPage.transform, false) };

		// Get-points page (the shop).
		getPoints.menuUI = menuUI;
		getPoints.adventurePointsText = Label("PointsText", getPoints.transform);
		getPoints.freeVideoBonusPointsText = Label("FreeVideoText", getPoints.transform);
		// Paired by index with purchaseNames, so the fourth button gets OnPurchaseInAppSpecial and
		// the name "GetPointsUI.OnPurchaseInAppSpecial".
		Action[] purchases = { getPoints.OnPurchaseInApp1, getPoints.OnPurchaseInApp2, getPoints.OnPurchaseInApp3, getPoints.OnPurchaseInAppSpecial };
		string[] purchaseNames = { "OnPurchaseInApp1", "OnPurchaseInApp2", "OnPurchaseInApp3", "OnPurchaseInAppSpecial" };
		// Four buttons, matching the two arrays above.
		getPoints.buttons = new InAppButton[4];
		for (int i = 0; i < 4; i++)
		{
			var packButton = Button("InAppButton" + (i + 1), getPoints.transform, "GetPointsUI." + purchaseNames[i], purchases[i]);
			getPoints.buttons[i] = packButton.gameObject.AddComponent<InAppButton>();
			// The same tap asks the store to buy the pack's id (GetPointsUI.UpdateUI gives each its id).
			packButton.onClick.AddListener(getPoints.buttons[i].OnPressed);
		}
		// Only the first three pack buttons get a Text label. The special pack's button has none.
		getPoints.inAppButton1Text = Label("Text", getPoints.buttons[0].transform);
		getPoints.inAppButton2Text = Label("Text", getPoints.buttons[1].transform);
		getPoints.inAppButton3Text = Label("Text", getPoints.buttons[2].transform);
		Button("VideoButton", getPoints.transform, "GetPointsUI.OnShowRewardedVideoPressed", getPoints.OnShowRewardedVideoPressed);

		// More-games page: MoreGamesPage makes one AppButton per listed game when the page opens.
		// `press AppButton.OnPressed <name>` taps the button that shows that game's name (other names list them).
		var moreGames = moreGamesPage.AddComponent<MoreGamesPage>();
		moreGames.buttonsParent = Ui("Buttons", moreGamesPage.transform).transform;
		EngineHost.BeginAssets();
		moreGames.appButtonPrefab = Ui("AppButton", null).AddComponent<AppButton>();
		moreGames.appButtonPrefab.nameText = Label("NameText", moreGames.appButtonPrefab.transform);
		EngineHost.EndAssets();
		// The tap takes a game's name and looks among the AppButtons under buttonsParent.
		// GetComponentsInChildren skips inactive objects by default, so a hidden button is never
		// matched.
		Controls["AppButton.OnPressed"] = new Control { control = moreGames.buttonsParent, tap = name =>
		{
			AppButton[] shown = moreGames.buttonsParent.GetComponentsInChildren<AppButton>();
			// Array.Find returns the first match, so if two buttons show the same name, only the
			// first is tapped. If none match, or the page is empty, it prints the names shown,
			// which can be an empty list.
			AppButton b = Array.Find(shown, x => x.nameText.text == name);
			if (b != null) b.OnPressed();
			else EngineHost.Output.WriteLine("games on the page: " + string.Join(", ", Array.ConvertAll(shown, x => x.nameText.text)));
		} };

		// Settings page.
		settings.soundToggle = Toggle("toggle_sound", settings.transform, null);

		// ---- the game screen ----
		gameUI.menuUI = menuUI;
		// The game screen reaches the menu, the two-button popup and the quit control through
		// these fields.
		gameUI.twoButtonPopup = twoButtonPopup;
		gameUI.gameQuitPopup = gameQuit;
		var g = gameUI.transform;
		gameUI.messagesPanel = Add<UIMessagesPanel>("Messages", g);
		gameUI.messagesPanel.messageText = Label("MessageText", gameUI.messagesPanel.transform);
		gameUI.messagesPanel.helpText = Label("HelpText", gameUI.messagesPanel.transform);
		gameUI.messagesPanel.instructionsText = Label("InstructionsText", gameUI.messagesPanel.transform);
		gameUI.messagesPanel.adText = Label("AdText", gameUI.messagesPanel.transform);
		// Add creates a child of the game screen with the given component and returns that
		// component.
		gameUI.healthSlider = Add<KTSlider>("HealthBar", g);
		gameUI.thirstSlider = Add<KTSlider>("ThirstBar", g);
		gameUI.hungerSlider = Add<KTSlider>("HungerBar", g);
		gameUI.staminaSlider = Add<UIProgressBar>("StaminaBar", g);
		// The stamina bar starts full.
		gameUI.staminaSlider.fillAmount = 1f;
		gameUI.eatProgressBar = Add<UIProgressBar>("EatProgress", g);
		gameUI.levelProgressSlider = Add<UIProgressBar>("LevelProgress", g);
		gameUI.chatPanel = Add<ChatUIPanel>("ChatPanel", g);
		gameUI.scoreText = Label("ScoreText", g);
		// levelTexts takes an array, and here it holds one label.
		gameUI.levelTexts = new[] { Label("LevelText", g) };
		gameUI.currencyText = Label("CurrencyText", g);
		gameUI.leaderboardText = Label("LeaderboardText", g);
		gameUI.timeText = Label("TimeText", g);
		gameUI.pointsCollectedUI = Label("PointsCollectedText", g);
		Button("MenuButton", g, "GameUI.OnMenuPressed", gameUI.OnMenuPressed);
		// The map opens the in-game menu, with its close, on the map page.
		Button("MapButton", g, "GameController.MapPressed", gc.MapPressed).onClick.AddListener(menuUI.OnGameMenuPressed);
		// The main camera's back and top views: KTCamera's handlers, called by nothing in the scripts.
		Button("CameraSwitchButton", g, "KTCamera.SwitchCamera", ktCamera.SwitchCamera);
		// ResetCamera acts on the same KTCamera as the switch button above.
		Button("CameraResetButton", g, "KTCamera.ResetCamera", ktCamera.ResetCamera);
		Button("AttackButton", g, "GameUI.OnAttackPressed", gameUI.OnAttackPressed);
		Button("JumpButton", g, "GameUI.OnJumpPressed", gameUI.OnJumpPressed);
		gameUI.runButton = Button("RunButton", g, "GameUI.OnDoubleRunPressed", gameUI.OnDoubleRunPressed);
		// Also gives the run button a second, release handler, so a hold calls pressed then
		// released. Drink and eat are wired the same way.
		Also(gameUI.runButton, "GameUI.OnDoubleRunReleased", gameUI.OnDoubleRunReleased);
		gameUI.invincibilityButton = Button("InvincibilityButton", g, "GameUI.OnInvincibilityPressed", gameUI.OnInvincibilityPressed);
		gameUI.iceBallButton = Button("IceBallButton", g, "GameUI.OnIceBallPressed", gameUI.OnIceBallPressed);
		gameUI.fireballButton = Button("FireballButton", g, "GameUI.OnFireballPressed", gameUI.OnFireballPressed);
		gameUI.lighteningButton = Button("LighteningButton", g, "GameUI.OnLighteningPressed", gameUI.OnLighteningPressed);
		gameUI.healthButton = Button("HealthButton", g, "GameUI.OnHealthPressed", gameUI.OnHealthPressed);
		gameUI.poisonButton = Button("PoisonButton", g, "GameUI.OnPoisonPressed", gameUI.OnPoisonPressed);
		gameUI.plasmaButton = Button("PlasmaButton", g, "GameUI.OnPlasmaPressed", gameUI.OnPlasmaPressed);
		gameUI.superButton = Button("SuperButton", g, "GameUI.OnSuperPressed", gameUI.OnSuperPressed);
		gameUI.drinkButton = Button("DrinkButton", g, "GameUI.OnDrinkButtonPressed", gameUI.OnDrinkButtonPressed);
		Also(gameUI.drinkButton, "GameUI.OnDrinkButtonReleased", gameUI.OnDrinkButtonReleased);
		gameUI.eatButton = Button("EatButton", g, "GameUI.OnEatPressed", gameUI.OnEatPressed);
		Also(gameUI.eatButton, "GameUI.OnEatReleased", gameUI.OnEatReleased);
		gameUI.pickUpButton = Button("PickUpButton", g, "GameUI.OnPickUpPressed", gameUI.OnPickUpPressed);
		gameUI.dropButton = Button("DropButton", g, "GameUI.OnDropDownPressed", gameUI.OnDropDownPressed);
		gameUI.callButton = Button("CallButton", g, "GameUI.OnCallPressed", gameUI.OnCallPressed);
		gameUI.chatButton = Button("ChatButton", g, "GameUI.OnChatPressed", gameUI.OnChatPressed);
		// The quests button gets no handler name and no handler here.
		gameUI.questsButton = Button("QuestsButton", g, null, null);
		// It opens the hidden exit panel that GameQuit was given.
		gameUI.gameQuitButton = Button("GameQuitButton", g, "GameQuit.ShowPopup", gameQuit.ShowPopup);
		// Handed to gc.joystick.
		var joystick = Add<UIJoystick>("Joystick", g);

		// The mini map on the game screen; its map shows once the loading is over.
		var miniMapCanvas = Ui("MiniMapCanvas", canvas, false);
		// Both the mini map's canvas and its map start hidden.
		gameUI.inGameMiniMapCanvasObj = miniMapCanvas;
		// It goes to gc.miniMap.
		var miniMap = Ui("MiniMap", miniMapCanvas.transform, false);

		// ---- game over ----
		var o = gameOverUI.transform;
		var moreGamesButton = Button("MoreGamesButton", o, "GameOverUI.OnShowMoreGamesPressed", gameOverUI.OnShowMoreGamesPressed);
		// The restart handler is called with the string "restart".
		var restartButton = Button("RestartButton", o, "GameOverUI.OnRestartPressed", () => gameOverUI.OnRestartPressed("restart"));
		Button("ExitButton", o, "GameOverUI.OnExitPressed", gameOverUI.OnExitPressed);
		var removeAdsButton = Button("RemoveAdsButton", o, "GameOverUI.OnRemoveAdsPressed", gameOverUI.OnRemoveAdsPressed);
		// Declared null first so the lambda captures the variable. By the time the button is
		// tapped, the variable holds the button, and its object is passed on.
		Button resetBossesButton = null;
		// It starts hidden (the last argument false).
		resetBossesButton = Button("ResetBossesButton", o, "GameOverUI.OnResetBossesPressed", () => gameOverUI.OnResetBossesPressed(resetBossesButton.gameObject), false);
		// GameUI and gc hold this same button.
		gameUI.meResetBossesButton = resetBossesButton;
		// A battles restart starts its level through it after the reload ("Bosses and clans" writes the battles).
		Obj("BattlesController").AddComponent<BattlesController>();

		// ---- GameController ----
		gc.soundManager = soundManager;
		gc.uiController = uiController;
		gc.tutorialController = tutorial;
		gc.familyController = family;
		gc.spawnPoints = spawnPoints;
		// The same six-point array as spawnPoints, not a separate shorter list.
		gc.nearerSpawnPoints = spawnPoints;
		gc.cutSceneCamera = cutSceneCamera;
		gc.joystick = joystick;
		gc.shadowsLight = light;
		gc.miniMap = miniMap;
		gc.fullMiniMap = fullMap.gameObject;
		gc.smallMiniMap = smallMiniMap;
		gc.menuUITransform = menuUI.transform;
		gc.miniMapUITransform = miniMapCanvas.transform;
		gc.gameUITransform = gameUI.transform;
		gc.gameOverUITransform = gameOverUI.transform;
		gc.arrow = arrow;
		gc.fadeInfadeOut = fade;
		// The four game-over buttons reach gc only as RectTransforms.
		gc.removeAdsButtonRectTransform = removeAdsButton.GetComponent<RectTransform>();
		gc.restartButtonRectTransform = restartButton.GetComponent<RectTransform>();
		gc.moreGamesButtonRectTransform = moreGamesButton.GetComponent<RectTransform>();
		gc.resetBossesRectTransform = resetBossesButton.GetComponent<RectTransform>();
		gc.defaultUI = defaultUI;
		gc.menuUI = menuUI.gameObject;
		gc.gameUI = gameUI.gameObject;
		gc.characterEditor = characterEditor;
		gc.mapToggle = mapToggle;
		// This is the last field the placers need, so every Place call below sees a complete gc.
		gc.bossAndClanController = bossAndClan;
		// The offline world's items wait under one parent, which an offline start shows
		// (GameController.InitializePlayer) and the way back to the menu hides; the raptors standing near
		// the spawn points under their own, which only an adventure shows (a battle holds its opponents only).
		gc.magicItemsParent = Obj("MagicItems");
		// It starts hidden, and the raptors Enemies builds under it stay hidden with it until the
		// handler below shows them.
		var standing = Obj("StandingEnemies", null, false);
		// The handler runs with whether the game is online. Offline and not in battles mode shows
		// the raptors, while online or in battles mode hides them.
		gc.onInitPlayer += online => standing.SetActive(!online && !Controller.isBattlesMode);
		// standing.transform is the parent for the standing raptors, so their visibility follows
		// that object.
		Enemies(gc.enemyGenerator, gc.amubshController, enemyArea.transform, standing.transform);
		BossScene.Place(gc);
		FoodScene.Place(gc);
		QuestScene.Place(gc, magicTabs.pages[1].transform);
		FamilyScene.Place(gc, bossAndClan);
		// It is hidden only after all the placers have run.
		gc.magicItemsParent.SetActive(false);
	}

	// The enemies: the generator places raptors (they bite) and deer (they flee) 100 away, beyond the
	// area where enemies wake (60); an ambush of three raptors comes 45 s into an adventure; two
	// raptors stand near the spawn points (collider-trigger enemies that wake when the player is near).
	static void Enemies(EnemyGenerator generator, AmbushController ambush, Transform enemyArea, Transform offlineWorld)
	{
		// The area waits below the land until it follows the player, so no enemy notices it in the
		// menu (Enemy reads the player from its SmoothFollow's target).
		enemyArea.position = new Vector3(0, -1000, 0);

		// One bit per layer, ORed, so the mask holds Terrain and Water. If a name is not a defined
		// layer, NameToLayer gives -1 and the shift sets the top bit instead.
		int ground = (1 << LayerMask.NameToLayer("Terrain")) | (1 << LayerMask.NameToLayer("Water"));
		EngineHost.BeginAssets();
		// The raptor prefab serves both the generator and the ambush.
		var raptor = EnemyPrefabs.Build("Raptor", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, 300, true, true).GetComponent<Enemy>();
		var deer = EnemyPrefabs.Build("Deer", new Vector3(1f, 1.6f, 2f), 20, 30, 0, 350, false, true).GetComponent<Enemy>();
		EngineHost.EndAssets();

		// The generator and the ambush share this mask.
		generator.enemyPlacementLayer = ground;
		generator.placementDifference = 100f;
		generator.landEnemyPrefabs = new[] { raptor, deer };
		// An empty array, so no water enemies are chosen.
		generator.waterEnemyPrefabs = new Enemy[0];
		// At most 4 generated enemies, with 5 seconds between generations.
		generator.maxEnemies = 4;
		generator.generationInterval = 5f;

		ambush.enemyPrefab = raptor;
		ambush.count = 3;
		ambush.delay = 45f;
		// The three ambush raptors come 30 away, placed on the same mask.
		ambush.distance = 30f;
		ambush.groundLayer = ground;
		ambush.notificationText = "伏击！";

		// Behind the spawn points, about 40 away: they reach a player who stays put some 6 s after the
		// camera has flown in.
		foreach (var place in new[] { new Vector3(-10, 0, -40), new Vector3(10, 0, -40) })
		{
			// Built outside the asset bracket as scene objects under offlineWorld, so they show or
			// hide with it. The extra false is passed where the prefabs above take none.
			var enemy = EnemyPrefabs.Build("Raptor", new Vector3(1.2f, 2f, 2.4f), 40, 60, 8, 300, true, false, false, offlineWorld).GetComponent<Enemy>();
			// Set after building, at (-10, 0, -40) and then (10, 0, -40).
			enemy.transform.position = place;
			// Flagged as collider-trigger enemies that can also be attacked.
			enemy.isColliderTriggerEnemy = true;
			enemy.canColliderTriggerEnemyBeAttacked = true;
		}
	}
}
