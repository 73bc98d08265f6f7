/*
 * In-game menu panel that holds the sub-panels (main page, upgrades, settings, get-points, game
 * over) and the shared popups, refreshes them together, and hands control back to the game view.
 * PlayOfflineGame is the common entry for both offline and battles play. It swaps panels, sets
 * offline mode, strips Photon views from food and initialises the player. Outside battles mode it
 * also starts enemy generation and ambushes.
 */
using UnityEngine;
using static Constants;
using UnityEngine.UI;

public class MenuUI : BaseUIPanel
{
	public GameUI gameUI;

    public GameObject menuAObj;
    public CharacterEditor characterEditor;
    public Popup popup;
    public TwoButtonPopup twoButtonPopup;

    public SettingsUI settingsUI;
    public MainPageUI mainPageUI;
    public UpgradesUI upgradesUI;
    public GetPointsUI getPointsUI;
    
    public GameOverUI gameOverUI;

    public Toggle moreGamesToggle;

	private string GetRateURL ()
	{
		string url = string.Empty;
		// Android opens the store page by package name and iOS asks UniRate for the store URL; any
		// other platform gets an empty string.
		if (Application.platform == RuntimePlatform.Android) {
			url = "market://details?id=" + Controller.googlePackageName;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = UniRate.Instance.GetRateIOSURL(Controller.appleId);
		}
		return url;
	}

    private void UpdatePlayerUI()
    {
        mainPageUI.UpdateUI();

        // The reset-bosses button is optional. It appears only when bosses, super bosses and enemy
        // clans are all defeated.
        if (gameUI.meResetBossesButton)
        {
            bool allDefeated = Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated();
            gameUI.meResetBossesButton.gameObject.SetActive(allDefeated);
        }
    }

	private void UpdateUpgradesUI()
	{
        upgradesUI.UpdateUI();
    }

	private void UpdateSettingsUI()
	{
        settingsUI.UpdateUI();
    }

	private void UpdateGetAPUI()
	{
        getPointsUI.UpdateUI();
	}

    public void OnGameMenuPressed()
    {
        menuAObj.SetActive(true);
        this.gameObject.SetActive(true);
        characterEditor.gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
		UpdatePlayerUI ();
		UpdateUpgradesUI ();
		UpdateSettingsUI ();
		UpdateGetAPUI ();
    }

	public void OnRateUsPressed()
	{
		PlayButtonClickSound ();
		Application.OpenURL (GetRateURL());
	}

	public void Coin_CallBack()
	{
        // Grants a fixed 800 points and reports the same amount to GameController. It then
        // refreshes every panel so the new total shows.
        Controller.UpdateCurrency(800);
		GameController.SharedController().UpdateData(800, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
		UpdateUI ();
    }

    public void OnClosePressed()
    {
        menuAObj.SetActive(false);
        characterEditor.gameObject.SetActive(false);
        gameUI.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
        gameUI.inGameMiniMapCanvasObj.SetActive(true);

        // When the game cannot take input, it is unpaused here before settings and volume are
        // applied.
        if (!GameController.SharedController().CanInteract)
        {
            GameController.SharedController().PauseGame(false);
            PlayButtonClickSound();
        }
        settingsUI.SetValues();
        GameController.SharedController().soundManager.ApplyVolume();

        gameUI.UpdateUI();
        PlayButtonClickSound();
    }

    public void PlayOfflineGame()
    {
        menuAObj.SetActive(false);
        characterEditor.gameObject.SetActive(false);
        gameUI.gameObject.SetActive(true);
        this.gameObject.SetActive(false);

        gameUI.OnResumePressed();
        settingsUI.SetValues();

        gameUI.UpdateUI();
        PlayButtonClickSound();
        gameUI.inGameMiniMapCanvasObj.SetActive(true);

        ShowItems showItems = UnityEngine.Object.FindObjectOfType<ShowItems>();
        if (showItems != null)
        {
            showItems.Show();
        }
        
        // The mode is set and the food Photon views are removed before InitializePlayer, so both
        // are in place when the player is created.
        Controller.gameModeType = GameModeType.kOffline;

        PhotonMatchMaker.SharedInstance().GetComponent<NetworkFoodConfigurer>().RemovePhotonViewsFromFood();

        GameController.SharedController().InitializePlayer();

		// Battles mode skips enemy generation and ambush scheduling; MainPageUI sets isBattlesMode
		// before calling here.
		if (!Controller.isBattlesMode) {
			GameController.SharedController ().enemyGenerator.Init ();
			GameController.SharedController ().amubshController.ScheduleAmbush ();
		}
	}

    public void ShowPopup(string text, Popup.PopupDelegate buttonCallback, bool showButton = true) {
        popup.Init(text, buttonCallback, showButton);
    }

    public void HidePopup() {
        popup.Hide();
    }

    public void ShowGameOver() {
        gameOverUI.gameObject.SetActive(true);
    }

    public void Init() {
        upgradesUI.Init();
    }
}
