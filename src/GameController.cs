/*
 * Runs one gameplay scene: it turns joystick input into scaled movement through onMove, gates
 * input on a shared state value, and applies store purchase rewards. It also adds up collected
 * currency and plays level-up alerts, shows timed messages through Invoke and coroutines, and
 * routes death and win outcomes back to the menu by reloading the scene. InitializePlayer builds
 * an offline player from Resources and strips its network components; InitializeItems then wires
 * camera, minimap, effects and sound to whichever player is passed in. The static restartType
 * survives scene reloads, and CheckToAutoStartGame reads it once after the next load to resume a
 * chosen mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Constants;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameObjectExtensions
{
	/// <summary>
	/// activeInHierarchy is false when any parent is inactive, unlike activeSelf, which only
	/// reflects the object's own flag.
	/// </summary>
	public static bool GetActive(this GameObject target) { return target.activeInHierarchy; }
}

public class GameController : MonoBehaviour
{
	/// <summary>
	/// When set, InitializePlayer swaps in this whole array as the player mesh's materials,
	/// replacing every slot rather than single entries.
	/// </summary>
	public Material[] playermaterial;
	public EnemyGenerator enemyGenerator;
	public SoundManager soundManager;
	public UIController uiController;
	public TutorialController tutorialController;
	public AmbushController amubshController;
	public FamilyController familyController;
	public ScoringController scoringController;
	public PlayerSpawnPoint[] spawnPoints;
	public PlayerSpawnPoint[] nearerSpawnPoints;
	public Camera cutSceneCamera;
	public UIJoystick joystick;
	public float mateAttackTimeInSeconds;
	public Light shadowsLight;
	public GameObject miniMap;
	public GameObject fullMiniMap;
	public Transform menuUITransform;
	public Transform miniMapUITransform;
	public Transform gameUITransform;
	public Transform gameOverUITransform;
	public bl_MiniMap smallMiniMap;
	public BackAndForth arrow;
	public FadeInFadeOut fadeInfadeOut;
	public RectTransform removeAdsButtonRectTransform;
	public RectTransform restartButtonRectTransform;
	public RectTransform moreGamesButtonRectTransform;
	public RectTransform resetBossesRectTransform;
	public GameObject defaultUI;
	public GameObject menuUI;
	public GameObject gameUI;
	public CharacterEditor characterEditor;
	public Toggle mapToggle;
	public GameObject magicItemsParent;
	public SurpriseObjectController surpriseObjectController;
	public BossAndClanController bossAndClanController;
	public Light playerExtraLight;
	public Action<bool> onInitPlayer;
	public Action<Vector2> onMove;
	/// <summary>
	/// Reassigned by InitializeItems, so later calls act on whichever player was passed there last.
	/// </summary>
	public KTPlayer player;

	[HideInInspector]
	public EffectsHandler effectsHandler;
	[HideInInspector]
	public bool isGameStarted;
	/// <summary>
	/// Static so it survives SceneManager.LoadScene; CheckToAutoStartGame consumes it after the
	/// next load and then clears it to kNone.
	/// </summary>
	public static RestartType restartType;
	public float gameOverNormalYPos = 60f;
	public float gameOverSpecialYPos = 140f;
	/// <summary>
	/// Scales each joystick axis separately before it reaches onMove, e.g. input (0.5, 1) becomes
	/// (20, 12) with the default values.
	/// </summary>
	public Vector2 joystickMultiplier = new Vector2(40f, 12f);
	/// <summary>
	/// Set only by the first Awake; SharedController returns null until then.
	/// </summary>
	static GameController sharedInstance;
	bool isUsingControls;
	bool mateAttackEnabled;
	bool canAttackMate;
	bool isShowingMap;
	int collectedCurrency;
	int battleWonCount;
	int adventuresCompleteBonus;
	int achLabelShowCount;
	int helpLabelShowCount;
	private int lowEnergyShowCount;
	private int adShowCounter;
	private int prevLevel;
	/// <summary>
	/// Guards SliderEmpty so death handling runs once; OnlineRespawn clears it.
	/// </summary>
	private bool isSliderEmptyCalled;
	/// <summary>
	/// Makes ShowOnlineGameWon run once per match; OnlineRespawn clears it.
	/// </summary>
	private bool isOnlineGameDecisionTaken;
	/// <summary>
	/// NotStarted until HideMessagePanel, AdventuresPlayClicked or PauseGame changes it; only
	/// kGameStateStarted lets joystick input through.
	/// </summary>
	Constants.GameState state;

	public bool UsingControls { get { return isUsingControls; } }
	public bool CanInteract { get { return state == Constants.GameState.kGameStateStarted; } }
	public bool CanAttackMate { get { return canAttackMate; } set { canAttackMate = value; } }

	/// <summary>
	/// True for every state except NotStarted, including Paused and Ended.
	/// </summary>
	public bool HasGameStarted { get { return state == Constants.GameState.kGameStateNotStarted ? false : true; } }
	public bool ShowingMap { get { return isShowingMap; } set { isShowingMap = value; } }

	public Constants.GameState GameState { get { return state; } }
	public ReskinGameType CurrentSkin { get; set; }
	public float NewEffectYAddValue { get; set; }
	public float ExtraLightIntensity { get; set; }

	#region MateDelegate
	public delegate void MateDelegate();
	public event MateDelegate MateKilled;
	#endregion

	#region Unity Methods
	void Awake()
	{
		//Removing fixed update error
		Time.timeScale = 1;

		if (sharedInstance == null)
		{
			sharedInstance = this;
		}
		MoreGamesDownloader.Init();
		// Store.OnPurchaseComplete is reached through the type, so the subscription outlives this
		// object unless OnDestroy removes it.
		Store.OnPurchaseComplete += Handle_OnPurchaseComplete;

		//Adding events of joystick
		joystick.OnJoystickStart += On_JoystickMoveStart;
		joystick.OnJoystickMove += On_JoystickMove;
		joystick.OnJoystickEnd += On_JoystickMoveEnd;
	}

	void Start()
	{
		Resources.UnloadUnusedAssets();
		Controller.Init();

		Controller.SetQuality(Controller.GetQuality());
		ChangeQuality(true);

		isUsingControls = false;

		collectedCurrency = 0;
		battleWonCount = 0;
		adventuresCompleteBonus = 0;

		achLabelShowCount = 0;
		helpLabelShowCount = 0;

		int plevel = Controller.GetLevel();
		uiController.UpdateGameplayLevel();
		prevLevel = plevel;

		UpdateData(0);

		state = Constants.GameState.kGameStateNotStarted;
		StartCoroutine(HideLoadingPanel());
		Camera.main.GetComponent<KTCamera>().RegisterForPlayerInitEvent();
		// Pauses at 0.5 s only if the menu is visible, so the game waits behind the menu instead
		// of running.
		Invoke("PauseGameAfterDelay", 0.5f);
		// Runs after the pause is scheduled; it can switch straight into a mode chosen before the
		// reload.
		StartCoroutine(CheckToAutoStartGame());
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
		// Removes every handler added in Awake so neither the joystick nor the store event calls
		// back into a destroyed controller.
		joystick.OnJoystickStart -= On_JoystickMoveStart;
		joystick.OnJoystickMove -= On_JoystickMove;
		joystick.OnJoystickEnd -= On_JoystickMoveEnd;
		Store.OnPurchaseComplete -= Handle_OnPurchaseComplete;
		onInitPlayer = null;
		CancelInvoke();

		if (sharedInstance == this)
		{
			Destroy(sharedInstance);
		}
	}

	IEnumerator CheckToAutoStartGame()
	{
		// Waits one physics step so other scene objects have run Awake and Start before a mode is
		// started.
		yield return new WaitForFixedUpdate();

		if (restartType != RestartType.kNone)
		{
			if (restartType == RestartType.kOffline)
			{
				Controller.isBattlesMode = false;
				uiController.uIHandler.menuUI.PlayOfflineGame();

				AdManager.duringGamePlay = true;
			}
			else if (restartType == RestartType.kBattles)
			{
				FindObjectOfType<BattlesController>().Init(BattlesController.lastLevelNumber);
			}
			else if (restartType == RestartType.kMoreGames)
			{
				uiController.uIHandler.menuUI.moreGamesToggle.isOn = true;
			}
		}

		// Cleared on every path so a later normal reload does not repeat the auto-start.
		restartType = RestartType.kNone;
	}

	void Handle_OnPurchaseComplete(bool success, string productId, string error)
	{
		if (success)
		{
			// Rewards are granted only on success, but the popup is hidden on failure too.
			CheckForReward(productId);
		}

		uiController.HidePopup();
	}

	void CheckForReward(string productId)
	{
		// Each currency pack adds a fixed amount, then UpdateData(0) refreshes the currency text
		// and checks for a level change without adding anything more.
		if (productId.Equals("PACK_1"))
		{
			Controller.UpdateCurrency(80000);
			uiController.UpdateMenuUI();
			UpdateData(0);
		}
		else if (productId.Equals("PACK_2"))
		{
			Controller.UpdateCurrency(200000);
			uiController.UpdateMenuUI();
			UpdateData(0);
		}
		else if (productId.Equals("PACK_3"))
		{
			Controller.UpdateCurrency(500000);
			uiController.UpdateMenuUI();
			UpdateData(0);
		}
		else if (productId.Equals("VALUE_PACK"))
		{
			Controller.isProVersion = true;
			Controller.PurchaseRemoveAds();

			// The value pack unlocks every MagicType value, so new enum members are included
			// automatically.
			var magicTypes = Enum.GetValues(typeof(MagicType));

			foreach (MagicType magicType in magicTypes)
			{
				MagicSpellButton.Unlock(magicType);
			}

			uiController.UpdateMenuUI();
			UpdateData(0);
		}
	}

	void PauseGameAfterDelay()
	{
		if (menuUITransform.gameObject.activeSelf)
		{
			PauseGame(true);
		}
	}

	IEnumerator HideLoadingPanel()
	{
		// WaitForSeconds uses scaled time, so while PauseGame(true) holds timeScale at 0 this wait
		// does not advance.
		yield return new WaitForSeconds(1.0f);
		if (Controller.GetGameType() != Constants.GameType.kGameTypeAdventures)
		{
			// For modes other than adventures, play becomes possible about 4.5 s after this point,
			// when HideMessagePanel sets the started state.
			StartCoroutine(HideMessagePanel());

			if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
			{
				soundManager.PlayBattleStartSound();
			}
		}

		miniMap.SetActive(true);

		// Rotation stays frozen while position is still driven by physics.
		player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		StartCoroutine(EnableComps());
		StartCoroutine(player.SetupStartingSound());
	}
	IEnumerator EnableComps()
	{
		yield return new WaitForSeconds(0.5f);
	}


	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	#endregion

	public void SliderEmpty()
	{
		if (isSliderEmptyCalled)
		{
			return;
		}

		isSliderEmptyCalled = true;

		int attackerId = -1;
		// Online, the local attacker id is passed to Die; offline, -1 is used.
		if (Controller.gameModeType == GameModeType.kOnline)
		{
			attackerId = PhotonMatchMaker.localPlayerAttackerId;
		}

		player.Die(attackerId);

		// Online play stops here: no quit-button change and no game-over screen, only the lost
		// sound.
		if (Controller.gameModeType == GameModeType.kOnline)
		{
			ShowOnlineGameLost();
			return;
		}

		uiController.DisableGameQuitButton();

		if (Controller.isBattlesMode)
		{
			BattlesController battlesController = FindObjectOfType<BattlesController>();
			battlesController.GameOver();
			// A health value of exactly 0 means the player was beaten; any other value means the
			// battle timer ran out, and each case has its own message and sound.
			if (uiController.uIHandler.gameUI.healthSlider.CurrentValue == 0)
			{
				ShowMessage("你被打败了！！", 3.0f);
				battlesController.PlayLostSound();
			}
			else
			{
				ShowMessage("对不起，你没时间了", 3.0f);
				battlesController.PlayOutOfTimeSound();
			}
			// Three seconds matches the message duration, so the return to the menu follows the
			// message.
			Invoke("ShowBattlesGameOverItems", 3);
		}
		else
		{
			Invoke("ShowGameOverItemsAndAd", 3.0f);
		}
	}

	public void ShowBattlesGameWon()
	{
		// The Ended check makes repeated wins produce a single message and return.
		if (state != Constants.GameState.kGameStateEnded)
		{
			state = Constants.GameState.kGameStateEnded;

			// The "n0" format adds group separators and no decimals, e.g. 4,000 under an English
			// culture.
			ShowMessage("你赢了!!\n" + 4000.ToString("n0") + " 冒险点", 3.0f);

			uiController.DisableGameQuitButton();
			Invoke("ShowBattlesWonAfterDelay", 3.0f);
		}
	}

	void ShowBattlesWonAfterDelay()
	{
		// Stops any low-energy blinking so it cannot show the message label again after it is
		// hidden.
		CancelInvoke("ShowLowEnergyLabel");
		CancelInvoke("HideLowEnergyLabel");

		uiController.HideMessageText();

		GoBackToMainMenu();
	}

	void ShowGameOverItemsAndAd()
	{
		ShowGameOverItems();
	}

	void ShowBattlesGameOverItems()
	{
		GoBackToMainMenu();
	}

	public void SliderLessThan20(string text)
	{
		soundManager.PlayLowEnergySound();
		// Six show and hide cycles at 0.5 s each: shown at 0 s and hidden at 0.5 s, shown at 1.0 s
		// and hidden at 1.5 s, and so on until the last hide at 5.5 s when the count reaches 0.
		lowEnergyShowCount = 6;
		uiController.SetMessageText(text);
		ShowLowEnergyLabel();
	}

	void HideMessageLabel()
	{
		uiController.HideMessageText();

		if (arrow.enabled)
		{
			arrow.gameObject.SetActive(false);
			arrow.enabled = false;
		}
	}

	void HideAdText()
	{
		uiController.HideAdText();
	}

	void ShowLowEnergyLabel()
	{
		uiController.ShowMessageText();

		Invoke("HideLowEnergyLabel", 0.5f);
	}

	void HideLowEnergyLabel()
	{
		// Decrementing on each hide means the count is the number of flashes left.
		lowEnergyShowCount -= 1;

		uiController.HideMessageText();
		if (lowEnergyShowCount > 0)
		{
			Invoke("ShowLowEnergyLabel", 0.5f);
		}
	}

	void BattleWon()
	{
		ShowGameOverItems();
	}

	void ShowGameOverItems(int stars = -1)
	{
		// Reaching the end twice, from BattleWon or SliderEmpty, would otherwise replay the
		// game-over UI and sound.
		if (state == Constants.GameState.kGameStateEnded)
		{
			return;
		}

		state = Constants.GameState.kGameStateEnded;
		enemyGenerator.StopGeneration();

		if (Controller.GetGameType() == Constants.GameType.kGameTypeAdventures)
		{
			// The reward, next-adventure unlock and three-star record happen only when 3 is
			// passed; the default -1 skips them.
			if (stars == 3)
			{
				Controller.UpdateCurrency(adventuresCompleteBonus);
				UpdateData(adventuresCompleteBonus);
				Controller.UnlockAdventure(Controller.adventureNumber + 1);
				Controller.SetAventureStars(Controller.adventureNumber, 3);
				player.BecomeIdle(true);
			}
		}
		else
		{
			UpdateGameOverUI();
		}

		CancelInvoke("ShowLowEnergyLabel");
		CancelInvoke("HideLowEnergyLabel");

		uiController.HideMessageText();
		uiController.ShowGameOverItems();
		soundManager.PlayGameOverSound();
	}

	void UpdateGameOverUI()
	{
		// The reset-bosses button appears only when bosses, super bosses and enemy clans are all
		// defeated.
		var isAllBossDefeated = Controller.AreAllBossesDefeated()
			&& Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated();

		resetBossesRectTransform.gameObject.SetActive(isAllBossDefeated);
	}

	void LoadLevel(string levelName)
	{
		// Frees assets from the current scene before the scene load.
		Resources.UnloadUnusedAssets();
		SceneManager.LoadScene(levelName);
	}

	IEnumerator HideMessagePanel()
	{
		yield return new WaitForSeconds(4.5f);
		// Sets the started state even if the game was paused meanwhile, though the scaled wait
		// delays it while paused.
		state = Constants.GameState.kGameStateStarted;
	}

	void HideInstructionsMessage()
	{
		uiController.HideInstructionsText();
	}

	void On_JoystickMoveStart(Vector2 moveValue)
	{
		if (CanInteract && HasGameStarted)
		{
			if (onMove != null)
			{
				// Same scaling as On_JoystickMove, so the first frame of a drag already moves the
				// player.
				onMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
			}

			isUsingControls = true;
		}
	}

	void On_JoystickMove(Vector2 moveValue)
	{
		if (CanInteract && HasGameStarted && onMove != null)
			onMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
	}

	void On_JoystickMoveEnd(Vector2 moveValue)
	{
		if (CanInteract && HasGameStarted)
		{
			if (onMove != null)
			{
				// A zero vector tells listeners to stop, since no scaled value follows the drag
				// end.
				onMove(Vector2.zero);
			}

			isUsingControls = false;
		}
	}

	void CheckKeyboardControls()
	{
	}

	public static GameController SharedController()
	{
		return sharedInstance;
	}

	public void UpdateData(int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, Constants.ExtraType extra = Constants.ExtraType.kExtraNone)
	{
		// Only multipliers above 1 apply, e.g. val 100 with multiplier 2 becomes 200; a multiplier
		// of 0 or 1 leaves val unchanged.
		if (PointsMultiplayerController.GetMultiplayer() > 1)
		{
			val *= PointsMultiplayerController.GetMultiplayer();
		}

		collectedCurrency += val;
		uiController.UpdateGameplayCurrencyText(collectedCurrency);

		int level = Controller.GetLevel();
		uiController.UpdateGameplayLevel();

		// prevLevel only rises, so the level-up sound and notice play once per new level.
		if (level > prevLevel)
		{
			prevLevel = level;
			soundManager.PlayLevelUpSound();
			int duration = 5;
			string text = "等级提升";
			ShowAchNotification(text, duration);
		}


		// In battles each positive award counts; UpdateBattleWonCount ends the game on the third.
		if (val > 0 && Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
		{
			UpdateBattleWonCount();
		}
	}

	public void ReduceEnemies(Enemy enemy)
	{
		enemyGenerator.ReduceEnemies(enemy);
	}

	public void PauseGame(bool isPaused)
	{
		if (isPaused)
		{
			state = Constants.GameState.kGameStatePaused;
			// Unpausing always sets the state to Started, even if it was Ended or NotStarted
			// before.
			Time.timeScale = 0.0f;
		}
		else
		{
			state = Constants.GameState.kGameStateStarted;
			Time.timeScale = 1.0f;
		}
	}

	public void HomePressed()
	{
		// Loaded by name, so the scene must be in the build settings under exactly this name.
		LoadLevel("MenuScene");
	}

	public void RestartPressed()
	{
		// Restores normal time first because LoadLevel keeps whatever timeScale is current.
		Time.timeScale = 1;
		LoadLevel(SceneManager.GetActiveScene().name);
	}

	///<summary>
	///Heals the player. Calling this will increment the healthSlider
	///</summary>
	///<param name="healVal">Heal value.</param>
	public void HealPlayer(float healVal)
	{
		uiController.HealPlayerHealth(healVal);
	}


	void UpdateBattleWonCount()
	{
		battleWonCount++;
		// Only the count of exactly 3 calls BattleWon; later awards pass by, and ShowGameOverItems
		// would ignore them anyway.
		if (battleWonCount == 3)
		{
			BattleWon();
		}
	}

	public void AdventuresPlayClicked()
	{
		// The first press only starts play; later presses go to the next adventure.
		if (!HasGameStarted)
		{
			state = Constants.GameState.kGameStateStarted;
			return;
		}

		// The number stops growing at 12, so the last adventure repeats after that.
		if (Controller.adventureNumber < 12)
		{
			Controller.adventureNumber += 1;
		}

		RestartPressed();
	}

	public void CallEnemyGenerator()
	{
		enemyGenerator.Init();
	}

	public void UpgradesPressed()
	{
		Controller.shouldSwitchToUpgrades = true;

		HomePressed();
	}

	public void AskForHelp()
	{
		Constants.HelpState helpState = player.CallFamilyMembers();

		// No message shows when the player is dead or CallFamilyMembers reports no enemy.
		if (player.State != Constants.PlayerState.kPlayerDead && helpState != Constants.HelpState.kHelpNoEnemy)
		{
			string text = "你还没有士兵";
			if (helpState == Constants.HelpState.kHelpOn)
			{
				text = "救援就在路上";
			}

			soundManager.PlayCallSound();
			uiController.SetHelpText(text);
			uiController.ShowHelpText();
			// Cancelling first restarts the 2 s hide timer when help is requested again.
			CancelInvoke("RemoveHelpLabel");
			Invoke("RemoveHelpLabel", 2.0f);
			player.Howl(true);
		}
	}

	void RemoveHelpLabel()
	{
		CancelInvoke("RemoveHelpLabel");

		uiController.HideHelpText();
	}

	public void ShowFamilyAlert()
	{
		ShowAchNotification("您找到了\n家庭成员！！", 5);
	}

	public void ShowBossAlert()
	{
		soundManager.PlayBossSound();
		ShowAchNotification("老板失败了", 5);
	}

	public void ShowSuperBossAlert()
	{
		soundManager.PlayBossSound();
		ShowAchNotification("超级老板被击败", 5);
	}

	public void ShowEnemyClanAlert()
	{
		soundManager.PlayBossSound();
		ShowAchNotification("敌族战败", 5);
	}

	public void ShowGameWonAlert()
	{
		Invoke("ShowGameWon", 1.0f);
	}

	void ShowGameWon()
	{
		soundManager.PlayGameWonSound();
		ShowAchNotification("你赢了比赛！！！！", 40);
	}

	/// <summary>
	/// Each call toggles the label every 0.25 s and takes one off achLabelShowCount; at 0 it leaves
	/// the label hidden.
	/// </summary>
	IEnumerator ShowLabel(bool show)
	{
		yield return new WaitForSeconds(0.25f);
		if (show)
		{
			uiController.ShowMessageText();
		}
		else
		{
			uiController.HideMessageText();
		}
		achLabelShowCount -= 1;
		if (achLabelShowCount <= 0)
		{
			achLabelShowCount = 0;
			uiController.HideMessageText();
		}
		else
		{
			CallLabelAgain(!show);
		}
	}

	void CallLabelAgain(bool show)
	{
		// Started by name because StopCoroutine("ShowLabel") only stops coroutines started with a
		// string name.
		StartCoroutine("ShowLabel", show);
	}

	IEnumerator ShowHelpLabel(bool show)
	{
		yield return new WaitForSeconds(0.25f);
		if (show)
		{
			uiController.ShowHelpText();
		}
		else
		{
			uiController.HideHelpText();
		}
		helpLabelShowCount -= 1;
		if (helpLabelShowCount <= 0)
		{
			helpLabelShowCount = 0;
			uiController.HideHelpText();
		}
		else
		{
			CallHelpLabelAgain(!show);
		}
	}

	void CallHelpLabelAgain(bool show)
	{
		StartCoroutine(ShowHelpLabel(show));
	}

	public void ShowAchNotification(string text, int val = 5)
	{
		StopCoroutine("ShowLabel");

		// The count is the number of 0.25 s toggles, e.g. 5 gives show, hide, show, hide, show,
		// hide and ends at about 1.25 s; 40 in ShowGameWon lasts about 10 s.
		achLabelShowCount = val;
		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		// The first step hides the label, since the text is already shown above.
		StartCoroutine("ShowLabel", false);
	}

	public void ShowTaskComplete()
	{
		ShowAchNotification("任务完成", 8);
	}

	/// <summary>
	/// Returns an IEnumerator, so callers must pass it to StartCoroutine for it to run.
	/// </summary>
	public IEnumerator ShowMessageAfterDelay(string msg, float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowMessage(msg);
	}

	public IEnumerator ShowAchNotificationAfterDelay(string msg, float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowAchNotification(msg, 16);
	}

	void ShowTaskNotification(string text, int val = 5)
	{
		// Works like ShowAchNotification but on the help label, with the same 0.25 s toggling.
		helpLabelShowCount = val;
		uiController.SetHelpText(text);
		uiController.ShowHelpText();

		StartCoroutine(ShowHelpLabel(false));
	}

	void CheckForMateAttack()
	{
		canAttackMate = true;
	}

	public void RefillEnergy()
	{
		uiController.RefillHealth();
		soundManager.PlayHealthRechargeSound();
	}

	public void ResetJoystick()
	{
	}

	public void ShowTaskText(string text)
	{
		ShowTaskNotification(text);
	}

	public void ShowMateAttackText()
	{
		ShowAchNotification("您的伴侣受到攻击\n请回家", 5);
	}

	public void ShowMessage(string text, float delay = 3.0f)
	{
		// Stops any blinking achievement so it cannot hide this message early, and cancels an
		// earlier hide timer so the new message gets its full delay.
		StopCoroutine("ShowLabel");

		CancelInvoke("HideMessageLabel");

		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		Invoke("HideMessageLabel", delay);
	}

	public void StopSaveTimer()
	{
	}

	public void MenuPressed()
	{
		player.StopRunningSound();
		menuUI.SetActive(true);
		gameUI.SetActive(false);
		PauseGame(true);

		if (ShowingMap)
		{
			fullMiniMap.SetActive(true);
		}
	}

	public void MapPressed()
	{
		// Only offline play pauses; online play keeps running behind the map.
		if (Controller.gameModeType == GameModeType.kOffline)
		{
			PauseGame(true);
		}
		player.StopRunningSound();
		menuUI.SetActive(true);
		gameUI.SetActive(false);
		if (ShowingMap)
		{
			fullMiniMap.SetActive(true);
		}

		mapToggle.isOn = true;
	}

	public void RefillEverything()
	{
		RefillEnergy();
		uiController.RefillWater();
		uiController.RefillStamina();
	}

	public void RefillWater()
	{
		uiController.RefillWater();
	}

	public void ShowTipText(string text, float delay = 5.0f)
	{
		// Unlike ShowMessage, neither blinking nor an earlier hide timer is cancelled, so either
		// can hide this text sooner than delay.
		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		Invoke("HideMessageLabel", delay);
	}

	public void ChangeQuality(bool reScaleUI)
	{
		if (Controller.GetQuality() == Constants.Quality.kQualityHigh)
		{
			// Soft shadows are used only at high quality; every other quality level turns shadows
			// off.
			shadowsLight.shadows = LightShadows.Soft;
		}
		else
		{
			shadowsLight.shadows = LightShadows.None;
		}
	}

	public void ShowEditScreen()
	{
		defaultUI.SetActive(false);
		miniMap.SetActive(false);
	}

	public void HideEditScreen()
	{
		defaultUI.SetActive(true);
		miniMap.SetActive(true);

		if (player)
		{
			player.UpdateMaterial(Controller.GetTextureIndex(0));
			player.UpdateTatoo(Controller.GetTatooIndex(0));
		}
	}

	public void StartFly()
	{
		player.StartHighFly();
	}

	public void EndFly()
	{
		player.EndHighFly();
	}

	public void StopJoystickMovement()
	{
		// Ends the drag by calling the joystick's drag-end handler with no pointer event.
		joystick.OnEndDrag(null);
	}

	void ShowStartingMessage()
	{
		int offlineGameCount = KTPlayerPrefs.GetInt("OfflineGameStart");
		// The stored count rises before the check, so the tip shows only on starts whose new count
		// is 5 or less.
		offlineGameCount++;

		KTPlayerPrefs.SetInt("OfflineGameStart", offlineGameCount);

		if (offlineGameCount <= 5)
		{
			ShowAchNotification("在离线地图中建立你的魔法和技能", 20);
		}
	}

	public void InitializePlayer()
	{
		var mainCharacter =
			(GameObject)Resources.Load(CurrentSkin + "/Player", typeof(GameObject));
		var mainPlayer = Instantiate(mainCharacter);
		mainPlayer.transform.position = mainCharacter.transform.position;
		mainPlayer.transform.localScale = Vector3.one;

		// Assign chosen material
		var playerMesh =
			mainPlayer.gameObject.transform.Find("Trex_animations(legacy)/trexMesh").gameObject;
		var materials = playerMesh.gameObject.GetComponent<Renderer>().materials;

		if (playermaterial != null)
		{
			materials = playermaterial;
			playerMesh.gameObject.GetComponent<Renderer>().materials = materials;
		}

		// Strips the networking components so the offline copy runs without them; the energy bar
		// must be destroyed before NetworkHealth while the reference can still be read.
		Destroy(mainPlayer.gameObject.GetComponent<PhotonView>());
		Destroy(mainPlayer.gameObject.GetComponent<NetworkCharacter>());
		Destroy(mainPlayer.gameObject.GetComponent<NetworkHealth>().energyBar.transform.gameObject);
		Destroy(mainPlayer.gameObject.GetComponent<NetworkHealth>());

		if (magicItemsParent != null)
		{
			magicItemsParent.gameObject.SetActive(true);
		}

		uiController.InitializeHealth(Controller.GetStrength());
		KTPlayer playerComp = mainPlayer.gameObject.GetComponent<KTPlayer>();
		InitializeItems(playerComp, false);

		// Delayed so it runs after InitializeItems has assigned the player it reads.
		Invoke("SetBossAndClanController", 0.4f);

		ShowStartingMessage();
	}

	void SetBossAndClanController()
	{
		if (Controller.gameModeType == GameModeType.kOffline && !Controller.isBattlesMode)
		{
			bossAndClanController.Init(player.transform);
		}
	}

	public void InitializeItems(KTPlayer player, bool isOnlineGame)
	{
		this.player = player;
		player.spawnPoints = spawnPoints;
		// The follow camera and minimap are only redirected when such objects exist in the scene.
		if (FindObjectOfType<SmoothFollow>())
		{
			FindObjectOfType<SmoothFollow>().target = player.transform;
			FindObjectOfType<SmoothFollow>().lookAtTransform = player.transform;
		}
		if (FindObjectOfType<bl_MiniMap>())
		{
			FindObjectOfType<bl_MiniMap>().m_Target = player.gameObject;
		}

		effectsHandler = FindObjectOfType<EffectsHandler>();

		Camera.main.GetComponent<AudioListener>().enabled = false;
		// The camera becomes a child of the player; GoBackToMainMenu reparents it and turns its
		// AudioListener back on.
		Camera.main.transform.SetParent(player.transform);

		// Assign player to camera
		if (onInitPlayer != null)
		{
			// The flag tells listeners whether the player belongs to an online match.
			onInitPlayer(isOnlineGame);
		}

		if (!Controller.isBattlesMode)
		{
			soundManager.PlayGameBackgroundSound();
		}

		isGameStarted = true;

		if (surpriseObjectController != null && !Controller.isBattlesMode)
		{
			surpriseObjectController.Init();
		}

		uiController.SetupScoreText();
		uiController.SetupChatItems(ChatController.SharedController().IsChatAvailable());
	}

	public void StartOnlineGame(bool showMessage = true)
	{
		uiController.EnableGameUI();
		uiController.DisableMenuUI();
		uiController.PersistSoundValues();
		uiController.UpdateGameUI();

		PauseGame(false);

		if (magicItemsParent != null)
		{
			magicItemsParent.gameObject.SetActive(false);
		}

		if (showMessage)
		{
			// The message names the kill count needed to win, taken from
			// PhotonMatchMaker.maxPlayerKills.
			ShowMessage("第一个 " + PhotonMatchMaker.maxPlayerKills + " 杀戮赢得比赛", 4);
		}

		// The timer text shows only in battles mode.
		uiController.uIHandler.gameUI.timeText.gameObject.SetActive(Controller.isBattlesMode);
	}

	public void ShowOnlineGameWon()
	{
		if (isOnlineGameDecisionTaken)
		{
			return;
		}

		isOnlineGameDecisionTaken = true;
		soundManager.PlayMultiplayerGameOverSound(true);
		uiController.DisableGameQuitButton();
		ShowOnlineGameWonMessage();
	}

	void ShowOnlineGameWonMessage()
	{
		ShowMessage("游戏结束 - 赢家是 " + uiController.GetWinnerPlayerName(), 6.0f);
		// Waits as long as the message stays up before leaving.
		Invoke("GoBackToMainMenu", 6.0f);
	}

	void AskToPlayAgain()
	{
		uiController.uIHandler.gameUI.twoButtonPopup.Init("Do you wish to play again?",
			() =>
			{
			},
			() =>
			{
				GoBackToMainMenu();
			});
	}

	IEnumerator ShowGiantBossesMessage()
	{
		yield return new WaitForSeconds(7f);
	}

	void ShowOnlineGameLost()
	{
		soundManager.PlayMultiplayerGameOverSound(false);
	}

	public void AskForRespawn()
	{
		uiController.uIHandler.gameUI.twoButtonPopup.Init("Do you wish to respawn?",
			() =>
			{
				// Accepting respawns; declining leaves the room and reloads the scene.
				OnlineRespawn();
			},
			() =>
			{
				GoBackToMainMenu();
			});
	}

	public void OnlineRespawn()
	{
		player.OnlineRespawn();
		// Clearing both guards lets another death and another win be handled after respawning.
		isOnlineGameDecisionTaken = false;
		isSliderEmptyCalled = false;
		StartOnlineGame(false);
		uiController.EnableGameQuitButton();
	}

	void GoBackToMainMenu()
	{
		Camera.main.transform.SetParent(transform.parent);

		if (Camera.main.GetComponent<AudioListener>())
			Camera.main.GetComponent<AudioListener>().enabled = true;

		// Leaves the network room before RestartPressed reloads the active scene, not the menu
		// scene.
		PhotonMatchMaker.SharedInstance().LeaveRoom();

		RestartPressed();
	}
}
