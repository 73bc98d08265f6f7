using UnityEngine;
using UnityEngine.UI;

public class BottomToggleGroup : MonoBehaviour {

    public GameObject miniFullMap;
    public GameObject[] pages;
    private Toggle[] toggles;
    
	void Start ()
    {
        // Toggles and pages are paired by index in child order. Extra entries on either side are
        // ignored.
        toggles = GetComponentsInChildren<Toggle>();
        //bind all the toggles to the same handler, which redirects to method UpdatePages
        for (int i = 0; i < toggles.Length; i++)
            toggles[i].onValueChanged.AddListener(HandleToggleChanged);
        UpdatePages(); //bind, activate page
    }

    void HandleToggleChanged(bool isOn)
    {
        // The guard lets the toggles work without a GameController.
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
        }
        UpdatePages();
    }

    void UpdatePages() //redirect
    {
        //go through pages and activate the toggled page
        for (int i = 0; i < pages.Length && i < toggles.Length; i++)
        {
            pages[i].SetActive(toggles[i].isOn);
            // A page named page_map or map also drives the full map object and the ShowingMap
            // flag.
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
