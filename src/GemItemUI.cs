/*
 * On each enable, ticks the Toggle when this gem type is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemItemUI : MonoBehaviour
{
	public GemType type;

	void OnEnable()
	{
		bool unlocked = Controller.IsGemUnlocked (type);
		GetComponent<Toggle> ().isOn = unlocked;
	}
}
