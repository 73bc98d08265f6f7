using UnityEngine;
using UnityEngine.UI;

// The upgrades page: the player's level and the stats that come with it.
public class UpgradesUI : MonoBehaviour
{
	public Text levelText;
	public Text strengthText;
	public Text attackText;
	public Text speedText;
	public Text staminaText;

	// Refreshed every time the page is shown, as the sibling pages are.
	void OnEnable()
	{
		UpdateUI();
	}

	public void Init()
	{
		UpdateUI();
	}

	public void UpdateUI()
	{
		levelText.text = Controller.GetLevel().ToString();
		strengthText.text = Controller.GetStrength().ToString();
		attackText.text = Controller.GetAttack().ToString();
		speedText.text = Controller.GetSpeed().ToString("0.00");
		staminaText.text = Controller.GetStaminaPoints().ToString();
	}
}
