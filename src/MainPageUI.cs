/*
 * Drives the main menu page. It switches between the main, offline and battle button groups, fills
 * the name, level, title and points fields from Controller, and routes button presses to MenuUI,
 * GameController, the ad system and the Photon matchmaker. Every enable resets the page to the
 * main group and refreshes its fields. Update and On2XPressed share shouldUpdateTime to run a live
 * countdown in MenuUI's popup while the doubled-points period lasts. RewardedVideoComplete starts
 * that period by setting the multiplier.
 */
using UnityEngine;
using static Constants;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class MainPageUI : BaseUIPanel
{
	public MenuUI menuUI;
	public CharacterEditor characterEditor;

    public GameObject getPointsObj;
    public GameObject moreGamesObj;

    public GameObject mainItemsObj;
    public GameObject offlineItemsObj;
    public GameObject battleItemsObj;

    public Toggle mainToggle;
    public Toggle getPointsToggle;
    public Toggle moreGamesToggle;
    public Toggle magicToggle;

    public InputField nameTextField;
    public Text gameTitleText;
    
    public Text levelText;
    public Text totalAdventurePointsText;
    private const int defaultMultiplier = 2;
    /// <summary>
    /// Set by On2XPressed when the doubled-points popup opens. It is cleared when that popup is
    /// closed or the time runs out, which stops Update from rewriting the popup text.
    /// </summary>
    private bool shouldUpdateTime = false;

    private void Awake() {
        
    }

    void Start()
    {
        // On the first pass, while the shared flag is still 0, the active scene is reloaded once.
        // The flag can be set after the call because LoadScene only takes effect at the next
        // frame, so the reloaded page sees 1 and does not reload again.
        if (Firstnum.Instance.onetime == 0)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Firstnum.Instance.onetime = 1;
        }
    }

    void OnEnable()
    {
        ShowMainUI();
    }

    private void ShowMainUI()
    {
        mainItemsObj.SetActive(true);
        offlineItemsObj.SetActive(false);
        battleItemsObj.SetActive(false);

        UpdateUI();
    }

    private void Update() {
        if (shouldUpdateTime) {
            // Remaining doubled-points time, truncated to whole seconds. For example, 125.7 s left
            // gives 125, which is shown as 02:05.
            int seconds = (int)(PointsMultiplayerController.GetExpiryDateTime() - DateTime.Now).TotalSeconds;

            // At expiry the popup is hidden and polling stops, but the text below is still written
            // once more this frame.
            if (seconds <= 0) {
                menuUI.HidePopup();
                shouldUpdateTime = false;
            }

            TimeSpan t = TimeSpan.FromSeconds(seconds);
            string text = string.Format("你得到了2倍的冒险点\n\n{0}:{1}", t.Minutes.ToString("00"), t.Seconds.ToString("00"));
            menuUI.popup.SetText(text);
        }
    }

    /// <summary>
    /// Runs when the rewarded video finishes, or straight away off mobile (see On2XPressed). It
    /// confirms the reward to the player, drops the completion registration and sets the multiplier
    /// to 2.
    /// </summary>
    private void RewardedVideoComplete() {
        menuUI.ShowPopup("你已启用2倍冒险点", menuUI.HidePopup);
        AdManager.UnRegisterRewardVideoCompletion();
        PointsMultiplayerController.SetMultiplayer(defaultMultiplier);
    }

	public void OnEditorPressed()
	{

        PlayButtonClickSound();
        characterEditor.OpenMe();
	}

    public void OnMoreGamesPressed()
    {
        AdvertisingSystem.ADShowMoreExciting();
    }


    public void OnRestartPressed(string eventName)
    {
        GameController.SharedController().RestartPressed();

        PlayButtonClickSound();
        Controller.UpdateRestartCount();
    }

    public void OnGetPointsPressed()
    {
        // Hides this page, shows the get-points page and flips the tab toggles to match. The next
        // time this page is enabled, OnEnable returns it to the main group.
        this.gameObject.SetActive(false);
        getPointsObj.SetActive(true);

        mainToggle.isOn = false;
        getPointsToggle.isOn = true;


        PlayButtonClickSound();
    }

	public void OnEndEditName (string name)
	{
		// Only a non-empty name is saved; an empty edit leaves the stored name unchanged.
		if (!name.Equals(string.Empty) && name != null) {
			Controller.SetUserName (name);
		}
	}

    public void OnOnlineGamePressed()
    {
        AdvertisingSystem.ADShowNative();
        if (UnityEngine.Object.FindObjectOfType<ShowItems>())
        {
            UnityEngine.Object.FindObjectOfType<ShowItems>().Show();
        }
        // Mode flags are set before JoinLobby so they are already in place when matchmaking
        // starts.
        Controller.isBattlesMode = false;
        Controller.gameModeType = GameModeType.kOnline;
        PhotonMatchMaker.SharedInstance().JoinLobby();
        PlayButtonClickSound();
    }

    public void OnOfflineGamePressed()
    {
        AdvertisingSystem.ADShowNative();

        PlayButtonClickSound();
        offlineItemsObj.SetActive(true);
        mainItemsObj.SetActive(false);
    }

    public void OnStartOfflineGamePressed()
    {
        // The offline and battles starts both go through PlayOfflineGame. This flag is read there
        // and decides whether enemies and ambushes are scheduled.
        Controller.isBattlesMode = false;
        menuUI.PlayOfflineGame();

        PlayButtonClickSound();
        Debug.Log("进入offline场景");
    }

    public void UpdateUI()
    {
		string name = Controller.GetUserName ();
		nameTextField.text = name;

        // The level and title labels are optional and are skipped when unassigned; the name field
        // and points label must be set.
        if (levelText != null) {
            levelText.text = Controller.GetLevel().ToString();
        }
        if (gameTitleText != null) {
            gameTitleText.text = Controller.gameTitleMenu.ToString();
        }
        // The n0 format groups thousands and shows no decimals, so 1234567 shows as 1,234,567
        // under an English culture.
        totalAdventurePointsText.text = Controller.GetCurrency().ToString("n0");
    }

    public void OnBattlePressed()
    {
        AdvertisingSystem.ADShowNative();
        PlayButtonClickSound();
        battleItemsObj.SetActive(true);
        mainItemsObj.SetActive(false);
    }

    public void OnStartBattlesGamePressed()
    {
        Controller.isBattlesMode = true;
        menuUI.PlayOfflineGame();

        PlayButtonClickSound();
    }

    public void OnMagicPressed()
    {
        PlayButtonClickSound();
        magicToggle.isOn = true;
    }

    public void On2XPressed() {
        PlayButtonClickSound();
        int multiplier = PointsMultiplayerController.GetMultiplayer();

        // A multiplier above 1 means doubling is already active, so the popup shows the countdown
        // instead of offering another ad.
        if (multiplier > 1) {
            menuUI.popup.Init("你得到了2倍的冒险点", ()=>{
                shouldUpdateTime = false;
                menuUI.popup.Hide();
            }, true);
            shouldUpdateTime = true;
        } else {
            menuUI.twoButtonPopup.Init("Do you want to watch an ad and DOUBLE your points for the next " + PointsMultiplayerController.timeInMinutesFor2X + " minutes?", () => {
                // If ShowRewardedVideo returns false, no video was shown and the code falls
                // through to the try-later message.
                if (AdManager.ShowRewardedVideo()) {
                    AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
                    // Off iOS and Android the reward is granted at once instead of waiting for the
                    // completion callback.
                    if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
                        RewardedVideoComplete();
                    }

                    return;
                }
                menuUI.ShowPopup("没有可用的视频\n请稍后再试。", menuUI.HidePopup);
            }, () => {
            });
        }
    }

    public void OnOfflineBackPressed()
    {
        // Both back buttons show a video ad through AdvertisingSystem and then return to the main
        // button group.
        AdvertisingSystem.ShowCpVideoAd();
        ShowMainUI();
    }

    public void OnBattlesBackPressed()
    {
        AdvertisingSystem.ShowCpVideoAd();
        ShowMainUI();
    }
}
