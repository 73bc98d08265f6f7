/*
 * Pairs child Toggles with pages by position and shows each page only while its toggle is on. Any
 * toggle change re-runs the update and plays a click sound when a GameController exists.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class PageToggleGroup : MonoBehaviour
{
    public GameObject[] pages;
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
        UpdatePages();

        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
        }
    }

    void UpdatePages()
    {
        // Pages or toggles beyond the length of the shorter array are left untouched.
        for (int i = 0; i < pages.Length && i < toggles.Length; i++)
        {
            pages[i].SetActive(toggles[i].isOn);
        }
    }
}
