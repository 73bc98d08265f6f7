/*
 * Drives the in-game HUD: health, thirst and hunger KTSlider meters, stamina and eat progress
 * bars, spell buttons and score, level and currency texts. Init must run first; it sets the meters
 * up and subscribes to their threshold and empty events, which OnDestroy unsubscribes and which
 * are forwarded to GameController. Each frame Update drains hunger, regenerates stamina and fills
 * the eat bar while the eat button is held. Spell buttons are shown only while their
 * MagicSpellButton count is above zero; a press spends one charge, refreshes the buttons, then
 * casts through the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI : BaseUIPanel
{
	

	public GameObject inGameMiniMapCanvasObj;

	public UIMessagesPanel messagesPanel;

	public MenuUI menuUI;

	public KTSlider healthSlider;
	public KTSlider thirstSlider;
	public KTSlider hungerSlider;

	public ChatUIPanel chatPanel;

	public Text scoreText;
	public Text[] levelTexts;
	public Text currencyText;
	public Text leaderboardText;
	public Text timeText;

	public Button invincibilityButton;
	public Button iceBallButton;
	public Button fireballButton;
	public Button lighteningButton;
	public Button healthButton;
	public Button poisonButton;
	public Button plasmaButton;
	public Button superButton;
	public Button drinkButton;
	public Button eatButton;
	public Button runButton;
	public Button meResetBossesButton;
	public Button pickUpButton;
	public Button dropButton;
	public Button questsButton;
	public Button callButton;
	public Button gameQuitButton;
	public Button chatButton;

	public UIProgressBar eatProgressBar;
	public UIProgressBar staminaSlider;
	public UIProgressBar levelProgressSlider;

	public TwoButtonPopup twoButtonPopup;
	public GameQuit gameQuitPopup;

	bool isDrinkButtonPressed;
	/// <summary>
	/// Set by EatButtonPressed and cleared on release or when the eat button is hidden;
	/// UpdateEatBar only grows the bar while it is true.
	/// </summary>
	bool isEatButtonPressed;

	/// <summary>
	/// Gates the per-frame hunger drain in CheckHungerCondition.
	/// </summary>
	private bool canDecreaseMeters = true;

	public Text pointsCollectedUI;

	/// <summary>
	/// Refreshes spell buttons and level texts each time the panel is shown again, for example
	/// after OnMenuPressed has hidden it.
	/// </summary>
	void OnEnable()
	{
		UpdateUI ();
	}

	/// <summary>
	/// Mirrors the subscriptions made in Init; removing a handler that was never added is a no-op
	/// for C# events.
	/// </summary>
	void OnDestroy(){
		healthSlider.SliderEmpty -= SliderEmpty;
		healthSlider.SliderLessThan20 -= HealthSliderLessThan20;

		thirstSlider.SliderEmpty -= SliderEmpty;
		thirstSlider.SliderLessThan30 -= WaterSliderLessThan30;

		hungerSlider.SliderEmpty -= SliderEmpty;
		hungerSlider.SliderLessThan30 -= HungerSliderLessThan30;
	}

	void Update()
	{
		CheckHungerCondition ();
		IncreaseStamina ();
		UpdateEatBar ();
	}

	/// <summary>
	/// Only runs while the eat button is visible. Once the bar reaches 1, EatComplete fires and
	/// EatButtonReleased resets the bar to 0, so EatComplete runs once per full bar.
	/// </summary>
	private void UpdateEatBar()
	{
		if (eatButton.gameObject.activeSelf) {
			if ( ( eatProgressBar.fillAmount < 1.0f ) && isEatButtonPressed ) {
				// At 0.5 per second a held button fills an empty bar in two seconds.
				eatProgressBar.fillAmount += 0.5f * Time.deltaTime;
			}

			if (eatProgressBar.fillAmount >= 1.0f) {
				GameController.SharedController ().player.EatComplete (true, null, null);
				EatButtonReleased ();
			}
		}
	}

	/// <summary>
	/// At 0.05 per second stamina goes from empty to full in twenty seconds.
	/// </summary>
	private void IncreaseStamina(){
		if (staminaSlider.fillAmount < 1.0f) {
			staminaSlider.fillAmount += 0.05f * Time.deltaTime;
		}
	}

	private void CheckHungerCondition(){
		if (canDecreaseMeters) {
			// At 0.002 per second a value of 1.0 would last 500 seconds.
			hungerSlider.DecrementSliderValue (0.002f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Shared handler for the empty event of all three sliders.
	/// </summary>
	private void SliderEmpty()
	{
		GameController.SharedController().SliderEmpty();
	}

	private void QueenSliderEmpty()
	{
		SliderEmpty ();
		GameController.SharedController ().ShowTipText ("你的国王已经精疲力竭了。游戏结束！", 5.0f);
	}

	private void HealthSliderLessThan20()
	{
		GameController.SharedController().SliderLessThan20("能量不足，\n立即狩猎！");
	}

	private void QueenHealthSliderLessThan20()
	{
		GameController.SharedController().SliderLessThan20("你的国王饿了！");
	}

	/// <summary>
	/// The thirst and hunger warnings insert Controller.mainCharacter into the message and reuse
	/// GameController's SliderLessThan20 display.
	/// </summary>
	private void WaterSliderLessThan30()
	{
		GameController.SharedController().SliderLessThan20("你的 "+Controller.mainCharacter+" 越来越渴了！");
	}

	private void HungerSliderLessThan30()
	{
		GameController.SharedController().SliderLessThan20("你的 "+Controller.mainCharacter+" 越来越饿了！");
	}

	/// <summary>
	/// Returns early while the player is already invincible, so no charge is spent on a spell that
	/// is already active; the other spells have no such guard.
	/// </summary>
	private void InvincibilityPressed()
	{
		if (GameController.SharedController().player.isInvincible) {
			return;
		}
		// The count is lowered and the buttons refreshed before the effect, so the button
		// disappears as soon as the last charge is used.
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kInvincibility, -1);
		UpdateUI();
		GameController.SharedController().player.ApplyInvincibility();
	}

	private void IceBallPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kIceBall, -1);
		UpdateUI();
		GameController.SharedController().player.ThrowIceBall ();
	}

	private void FireballPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kFireball, -1);
		UpdateUI();
		GameController.SharedController().player.ThrowFireball();
	}

	private void LighteningPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kLightening, -1);
		UpdateUI();
		GameController.SharedController().player.ApplyThunderbolt();
	}

	private void HealthPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kHealth, -1);
		UpdateUI();
		GameController.SharedController().player.ApplyHealth();
	}

	private void PoisonPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kPoison, -1);
		UpdateUI();
		GameController.SharedController().player.ApplyPoison();
	}

	private void PlasmaPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kPlasma, -1);
		UpdateUI();
		GameController.SharedController().player.ApplyPlasma();
	}

	private void SuperPressed()
	{
		MagicSpellButton.UpdateMagicSpellCount (Constants.MagicType.kSuper, -1);
		UpdateUI();
		GameController.SharedController().player.ApplySuper();
	}

    /// <summary>
    /// Hides this panel and the minimap, hands control to the menu UI and increments the persisted
    /// MenuPressCount counter before notifying GameController.
    /// </summary>
    public void OnMenuPressed()
	{
        
        this.gameObject.SetActive(false);
		inGameMiniMapCanvasObj.SetActive (false);
		menuUI.OnGameMenuPressed ();
		int menuCount = KTPlayerPrefs.GetInt ("MenuPressCount");
		menuCount++;
		KTPlayerPrefs.SetInt ("MenuPressCount", menuCount);

		GameController.SharedController ().MenuPressed ();
		PlayButtonClickSound();
	}

	public void OnAttackPressed()
	{
			// Player actions are ignored unless the controller both allows interaction and reports
			// the game as started.
			if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
			{
				
				GameController.SharedController().player.Attack() ;
			}
	}
	public void OnDoubleRunPressed()
	{
		GameController.SharedController().player.StartDoubleRun();
	}

	public void OnDoubleRunReleased()
	{
		GameController.SharedController().player.EndDoubleRun();
	}

	public void OnJumpPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			GameController.SharedController().player.Jump();
		}
	}

	/// <summary>
	/// The click sound plays only when the guarded action actually ran.
	/// </summary>
	public void OnInvincibilityPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			InvincibilityPressed();
			PlayButtonClickSound();
		}
	}

	public void OnIceBallPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			IceBallPressed();
			PlayButtonClickSound();
		}
	}

	public void OnFireballPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			FireballPressed();
			PlayButtonClickSound();
		}
	}

	public void OnLighteningPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			LighteningPressed();
			PlayButtonClickSound();
		}
	}

	public void OnHealthPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			HealthPressed();
			PlayButtonClickSound();
		}
	}

	public void OnPoisonPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			PoisonPressed();
			PlayButtonClickSound();
		}
	}

	public void OnPlasmaPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			PlasmaPressed();
			PlayButtonClickSound();
		}
	}

	public void OnSuperPressed()
	{
		if( GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
		{
			SuperPressed();
			PlayButtonClickSound();
		}
	}

	public void OnCallPressed()
	{
		GameController.SharedController ().AskForHelp ();
	}

	public void OnSpecialAttackPressed()
	{

	}

	public void OnDrinkButtonPressed()
	{
		DrinkButtonPressed ();
	}

	public void OnDrinkButtonReleased()
	{
		DrinkButtonReleased ();
	}

	public void OnEatPressed()
	{
		EatButtonPressed ();
	}

	public void OnEatReleased()
	{
		EatButtonReleased ();
	}

	public void OnPickUpPressed()
	{
		PickUpPressed ();
	}

	public void OnDropDownPressed()
	{
		DropDownPressed ();
	}

	public void OnChatPressed()
	{
		chatPanel.Show (true);
	}

	/// <summary>
	/// Each spell button's visibility follows its stored charge count; the timer text appears only
	/// in battles mode played offline.
	/// </summary>
	public void UpdateUI()
	{
		invincibilityButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kInvincibility) > 0);
		iceBallButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kIceBall) > 0);
		fireballButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kFireball) > 0);
		lighteningButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kLightening) > 0);
		healthButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kHealth) > 0);
		poisonButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kPoison) > 0);
		plasmaButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kPlasma) > 0);
		superButton.gameObject.SetActive (MagicSpellButton.GetMagicSpellCount (Constants.MagicType.kSuper) > 0);
		timeText.gameObject.SetActive (Controller.isBattlesMode && Controller.gameModeType == Constants.GameModeType.kOffline);
		UpdateGamePlayLevel ();
	}

	public void UpdateGamePlayLevel(){
		// Every entry gets the same level value; an empty array leaves nothing to update.
		for (int i = 0; i < levelTexts.Length; i++) {
			levelTexts [i].text = Controller.GetLevel ().ToString ();
		}
	}

	/// <summary>
	/// A false CanInteract is taken to mean the game is paused, so resuming does nothing otherwise.
	/// </summary>
	public void OnResumePressed()
	{
		if( !GameController.SharedController().CanInteract )
		{
			GameController.SharedController ().PauseGame (false);
			PlayButtonClickSound ();
		}
	}

	public void SetupScoreText()
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline) {
			scoreText.gameObject.SetActive (false);
		} else {
			scoreText.text = "分数：0";
			scoreText.gameObject.SetActive (true);
		}
	}

	public void UpdateScore(int score)
	{
		scoreText.text = "分数: " + score;
	}

	/// <summary>
	/// Eating reuses the player's StartDrink with true as its argument; when the player is eating
	/// an enemy, ownership is checked and false is passed to SetEatingEnemyBeEaten, which the
	/// release reverses with true.
	/// </summary>
	public void EatButtonPressed()
	{
		isEatButtonPressed = true;
		GameController.SharedController().player.StartDrink(true);
		if (GameController.SharedController ().player.eatingEnemy) {
			GameController.SharedController ().player.CheckForOwnershipForOnlineGame ();
			GameController.SharedController ().player.SetEatingEnemyBeEaten ( false );
		}
	}

	public void EatButtonReleased()
	{
		// Resetting the fill makes the next hold start from zero; UpdateEatBar also calls this
		// after a completed eat.
		isEatButtonPressed = false;
		eatProgressBar.fillAmount = 0.0f;
		GameController.SharedController().player.EndDrink();
		if (GameController.SharedController ().player.eatingEnemy) {
			GameController.SharedController ().player.SetEatingEnemyBeEaten ( true );
		}
	}

	public void ShowEatButton(bool show)
	{
		// The Unity object check is false when the button is unassigned or destroyed. Showing
		// resets the bar, and hiding clears the pressed flag so a hidden button cannot keep
		// filling it.
		if (eatButton) {
			if (show) {
				eatProgressBar.fillAmount = 0.0f;
			} else {
				isEatButtonPressed = false;
			}
			eatButton.gameObject.SetActive (show);
		}
	}

	public void DrinkButtonPressed()
	{
		isDrinkButtonPressed = true;
		GameController.SharedController().soundManager.PlayDrinkSound();
		GameController.SharedController().player.StartDrink(false);
	}

	/// <summary>
	/// GameController and player are both checked before use, so this also works from
	/// ShowDrinkButton(false), which Init calls.
	/// </summary>
	public void DrinkButtonReleased()
	{
		isDrinkButtonPressed = false;
		if (GameController.SharedController()) {
			GameController.SharedController().soundManager.StopDrinkSound();

			if (GameController.SharedController ().player) {
				GameController.SharedController ().player.EndDrink ();
			}
		}
	}

	public void ShowPickUpButton(bool show)
	{
		// Outside offline mode these calls are ignored and the button keeps its current state.
		if (Controller.gameModeType == Constants.GameModeType.kOffline) {
			pickUpButton.gameObject.SetActive (show);
		}
	}

	public void ShowDropDownButton(bool show)
	{
		if (Controller.gameModeType == Constants.GameModeType.kOffline) {
			dropButton.gameObject.SetActive (show);
		}
	}

	public void ShowDrinkButton(bool show)
	{
		if (drinkButton) {
			drinkButton.gameObject.SetActive (show);
			// Hiding the drink button also ends any drink in progress.
			if (!show) {
				DrinkButtonReleased ();
			}
		}
	}

	/// <summary>
	/// Picking food up swaps the eat and pick-up buttons for the drop button until DropDownPressed
	/// hides it again.
	/// </summary>
	public void PickUpPressed()
	{
		ShowEatButton (false);
		ShowPickUpButton (false);
		ShowDropDownButton (true);
		GameController.SharedController ().player.PickedUpFood ();
	}

	public void DropDownPressed()
	{
		ShowDropDownButton (false);
		GameController.SharedController ().player.DroppedFood ();
	}

	public void EnableCallButton()
	{
		callButton.gameObject.SetActive (true);
	}
	public void DisableCallButton()
	{
		callButton.gameObject.SetActive (false);
	}

	public void DisableGameQuitButton()
	{
		gameQuitButton.gameObject.SetActive (false);
	}

	public void EnableGameQuitButton()
	{
		gameQuitButton.gameObject.SetActive (true);
	}

	public void SetupChatItems(bool isChatAvailable)
	{
		// The chat button stays hidden whatever isChatAvailable is.
		chatButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// Thirst and hunger are set up with 1.0 and then lowered by 0.2, so play starts with both
	/// meters below full. The slider handlers are added on each call and removed once in OnDestroy.
	/// All contextual buttons and the chat panel start hidden.
	/// </summary>
	public void Init()
	{
		messagesPanel.Init();
		thirstSlider.Init (1.0f);
		thirstSlider.DecrementSliderValue (0.2f);

		hungerSlider.Init (1.0f);
		hungerSlider.DecrementSliderValue (0.2f);

		healthSlider.SliderEmpty += SliderEmpty;
		healthSlider.SliderLessThan20 += HealthSliderLessThan20;

		thirstSlider.SliderEmpty += SliderEmpty;
		thirstSlider.SliderLessThan30 += WaterSliderLessThan30;

		hungerSlider.SliderEmpty += SliderEmpty;
		hungerSlider.SliderLessThan30 += HungerSliderLessThan30;

		ShowDrinkButton (false);
		ShowEatButton (false);
		ShowDropDownButton (false);
		ShowPickUpButton (false);
		DisableCallButton ();
		chatPanel.Show (false);
	}

	public void InitializeHealth(int health)
	{
		healthSlider.Init(health);
	}


	/// <summary>
	/// The text shows total/next-level value, and the bar shows progress within the current level:
	/// with a current-level value of 100, a next value of 200 and a total of 150, the text reads
	/// 150/200 and the fill is (150-100)/(200-100) = 0.5. The argument only feeds the points label.
	/// </summary>
	public void UpdateGameplayCurrencyText(int collectedCurrency)
	{
		int pts = Controller.GetTotalCurrency ();
		int ptsForNextLevel = Controller.GetNextLevelValue ();
		currencyText.text = pts + "/" + ptsForNextLevel;

		float lastLevelValue = Controller.GetCurrentLevelValue ();
		// Despite its name this holds the next-level threshold itself; the subtraction happens in
		// the fill formula below.
		float levelDiff = ptsForNextLevel;
		float currentVal = pts;

		levelProgressSlider.fillAmount = (currentVal-lastLevelValue) / (levelDiff-lastLevelValue);
		UpdatePointsCollectedUI (collectedCurrency);

	}

	public bool ReduceHealth(int decValue)
	{
		// Passes on the slider's own result.
		return healthSlider.DecrementSliderValue (decValue);
	}

	public void RefillHealth()
	{
		healthSlider.Refill ();
	}

	public void RefillWater()
	{
		thirstSlider.Refill ();
	}

	public void RefillHunger()
	{
		hungerSlider.Refill ();
	}

	public void RefillStamina()
	{
		staminaSlider.fillAmount = 1.0f;
	}

	public void HealPlayerHealth(float healVal){
		healthSlider.IncrementCurrentHealth (healVal);
	}

	/// <summary>
	/// Scaled by deltaTime, so at one call per frame a full bar lasts ten seconds; returns false
	/// once stamina is at or below zero.
	/// </summary>
	public bool DepleteStaminaBar(){
		staminaSlider.fillAmount -= 0.1f * Time.deltaTime;
		if (staminaSlider.fillAmount <= 0.0f) {
			return false;	
		}
		return true;
	}

	public void DepleteHunger(){
		// Halves the current value, for example 0.8 becomes 0.4.
		hungerSlider.DecrementSliderValue (hungerSlider.CurrentValue / 2);
	}

	public void DepleteWater(){
		thirstSlider.DecrementSliderValue (thirstSlider.CurrentValue / 2);
	}

	private void UpdatePointsCollectedUI(int points){
		pointsCollectedUI.text = "冒险点: " + points;
	
	}



}
