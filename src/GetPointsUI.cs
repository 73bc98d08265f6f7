
/*
 * Fills a points-shop panel with the current currency and reward-video bonus, and gives each
 * purchase button a store id. It turns presses into click sounds, ad calls and popups. A
 * successful rewarded-video start registers RewardedVideoComplete, which credits the bonus, shows
 * a popup, advances the bonus value and then unregisters itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetPointsUI : BaseUIPanel
{
    public MenuUI menuUI;

    public Text adventurePointsText;
    public Text freeVideoBonusPointsText;

    public Text inAppButton1Text;
    public Text inAppButton2Text;
    public Text inAppButton3Text;

    public InAppButton[] buttons;

    private void OnEnable()
    {
        // Refreshing on every enable keeps the shown values current each time the panel opens.
        UpdateUI();
    }

    private void RewardedVideoComplete()
    {
        // The bonus is read for both the credit and the popup before UpdateRewardVideoValue runs,
        // so both use the same amount.
        Controller.UpdateCurrency(Controller.GetRewardVideoValue());
        menuUI.ShowPopup("视频已完成。\n您已获得 " + Controller.GetRewardVideoValue() + ".", menuUI.HidePopup, true);
        Controller.UpdateRewardVideoValue();

        // Pairs with the registration made in OnShowRewardedVideoPressed for each video that
        // starts.
        AdManager.UnRegisterRewardVideoCompletion();
    }

    public void UpdateUI()
    {
        // "n0" means group separators and no decimals; 80000 becomes "80,000" under an English
        // culture.
        adventurePointsText.text = Controller.GetCurrency().ToString("n0");
        freeVideoBonusPointsText.text = "Get " + Controller.GetRewardVideoValue() + " Free Points";

        string[] buttonIds = new string[] { "PACK_1", "PACK_2", "PACK_3", "VALUE_PACK" };

        for (int i = 0; i < buttons.Length; i++)
        {
            // Button i receives buttonIds[i], so the first four buttons map to PACK_1, PACK_2,
            // PACK_3 and VALUE_PACK in that order.
            buttons[i].SetInAppId(buttonIds[i]);
        }

        inAppButton1Text.text = 80000.ToString("n0");
        inAppButton2Text.text = 200000.ToString("n0");
        inAppButton3Text.text = 500000.ToString("n0");
    }

    public void OnPurchaseInApp1()
    {
        PlayButtonClickSound();
    }

    public void OnPurchaseInApp2()
    {
        PlayButtonClickSound();
    }
    public void OnPurchaseInApp3()
    {
        PlayButtonClickSound();
    }
   public void OnPurchaseInAppSpecial()
    {
        PlayButtonClickSound();
        Debug.Log("可用支付方法_getpointfunction");
        AdvertisingSystem.ADShowAward("1");
    }

    public void OnShowRewardedVideoPressed()
    {
        PlayButtonClickSound();
        if (AdManager.ShowRewardedVideo())
        {
            // The completion callback is registered only after ShowRewardedVideo returns true;
            // otherwise the unavailable popup is shown.
            AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);
        }
        else
        {
            menuUI.ShowPopup("没有可用的视频\n请稍后再试。", menuUI.HidePopup);
        }
    }
}
