/*
 * On each enable, sets the attached Toggle to whether Controller reports this key type as
 * unlocked.
 */
using UnityEngine;

public class KeyItemUI : MonoBehaviour
{
	public KeyType type;

	void OnEnable()
	{
		bool useFreeOption = Controller.IsKeyUnlocked(type);
		GetComponent<UnityEngine.UI.Toggle>().isOn = useFreeOption;
	}
}
