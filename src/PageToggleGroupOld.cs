/*
 * Uses the same position-based toggle-to-page pairing as PageToggleGroup, with the click sound
 * played before the pages update. A page named page_map or map also drives miniFullMap and
 * GameController's ShowingMap flag.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class PageToggleGroupOld : MonoBehaviour
{
    public GameObject[] pages;
    public GameObject miniFullMap;
    private Toggle[] toggles;

    void Start()
    {
        toggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle t in toggles)
        {
            t.onValueChanged.AddListener(HandleToggleChanged);
        }

        UpdatePages();
    }

    void HandleToggleChanged(bool isOn)
    {
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
        }
        UpdatePages();
    }

    void UpdatePages()
    {
        for (int i = 0; i < pages.Length && i < toggles.Length; i++)
        {
            pages[i].SetActive(toggles[i].isOn);
            // The page's activeSelf has just been set from its toggle, so miniFullMap and
            // ShowingMap follow the toggle even when a parent is inactive.
            if (pages[i].name.Equals("page_map") || pages[i].name.Equals("map"))
            {
                miniFullMap.gameObject.SetActive(pages[i].activeSelf);
                if (GameController.SharedController())
                {
                    GameController.SharedController().ShowingMap = pages[i].activeSelf;
                }
            }
        }
    }
}
