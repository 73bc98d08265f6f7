using UnityEngine;
using UnityEngine.UI;

// The settings page: sound effects on or off, saved as the SFX volume Controller reads.
public class SettingsUI : MonoBehaviour
{
	public Toggle soundToggle;

	public void UpdateUI()
	{
		soundToggle.isOn = Controller.GetSFXValue() > 0;
	}

	public void SetValues()
	{
		PlayerPrefs.SetFloat("SFXValue", soundToggle.isOn ? 1f : 0f);
		PlayerPrefs.Save();
	}
}
