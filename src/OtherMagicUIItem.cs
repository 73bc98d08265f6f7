/*
 * Each time it is enabled, sets its Toggle's isOn to whether Controller lists this item type as
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherMagicUIItem : MonoBehaviour
{
    public OtherMagicItemType type;

    void OnEnable()
    {
        bool isUnlocked = Controller.IsOtherMagicItemUnlocked(type);
        this.GetComponent<Toggle>().isOn = isUnlocked;
    }
}
