using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// This class will create a copy of all elements in the minimap at the right positions
/// </summary>
public class FullScreenMap : MonoBehaviour
{
    /// <summary>
    /// Root parent of all elements on the ui map
    /// </summary>
    public Transform iconsParent;
    /// <summary>
    /// Which camera is going to use to calculate the icons positions 
    /// </summary>
    public Camera fullScreenMapCamera;
    /// <summary>
    /// reference to small map icon
    /// </summary>
    public RectTransform playerIconRect;
    /// <summary>
    /// Icon UI prefab
    /// </summary>
    public bl_IconItem buttonItemPrefab;

    List<bl_IconItem> iconItems;
    float originalYPos;


    void Awake()
    {
        // Kept so OnEnable can restore the panel height after it was zeroed before the game
        // started.
        Vector3 yPos = iconsParent.localPosition;
        originalYPos = yPos.y;
    }

    void OnEnable()
    {
        // Before the game starts, the panel is only recentred; no icons are built and the player
        // icon stays hidden.
        if (!GameController.SharedController().isGameStarted)
        {
            playerIconRect.gameObject.SetActive(false);
            iconsParent.localPosition = Vector2.zero;
            return;
        }
        else
        {
            iconsParent.localPosition = new Vector2(0, originalYPos);
            playerIconRect.gameObject.SetActive(true);
        }

        RemovePlacedItems();
        AddNewItems();
    }

    void OnDisable()
    {
        RemovePlacedItems();
    }

    void RemovePlacedItems()
    {
        if (iconItems != null)
        {
            // Takes the last item each pass and removes it from the list before destroying it.
            while (iconItems.Count > 0)
            {
                bl_IconItem tempItem = iconItems[iconItems.Count - 1];
                iconItems.Remove(tempItem);
                tempItem.DestroyIcon(true);
            }
            iconItems.Clear();
        }
    }

    void AddNewItems()
    {
        iconItems = new List<bl_IconItem>();
        RectTransform mapPanelSize = iconsParent.GetComponent<RectTransform>();
        // Every bl_MiniMapItem in the scene is copied each time the map opens. Items without a
        // Target are skipped.
        bl_MiniMapItem[] activeMiniMapItems = GameObject.FindObjectsOfType<bl_MiniMapItem>();
        Vector2 iconPos = new Vector2();

        for (int i = 0; i < activeMiniMapItems.Length; i++)
        {
            if (activeMiniMapItems[i].Target == null) //Verify if the item has a set target and if not
                continue; //go to the next element in the array

            Sprite icon = activeMiniMapItems[i].Icon; //store the icon sprite in a temp variable
            float Size = activeMiniMapItems[i].Size;
            Vector3 targetPosition = activeMiniMapItems[i].Target.position; //store the position of the assigned target in a temp vector 3
            targetPosition.y = 0; //since the map is oriented on x and z axis we dont want the Y axis
            Vector3 Offset = activeMiniMapItems[i].OffSet;

            bl_IconItem newIcon = Instantiate(buttonItemPrefab) as bl_IconItem;
            newIcon.GetComponent<Image>().sprite = icon;
            // Icons are drawn 25% larger than on the minimap, so Size 20 gives 25x25.
            newIcon.GetComponent<RectTransform>().sizeDelta = Vector2.one * Size * 1.25f;
            newIcon.InfoText.text = string.Empty;
            newIcon.transform.SetParent(iconsParent);
            newIcon.transform.localScale = Vector3.one;
            newIcon.transform.localPosition = Vector3.zero;
            Vector3 pos = (targetPosition + Offset);
            iconPos = fullScreenMapCamera.WorldToViewportPoint(pos);  //Convert the position of the target from world space coordinates to ViewPort coordinates
            // Maps viewport 0..1 to panel units centred on zero. With width 800, x=0.25 gives
            // -200.
            iconPos = new Vector2((iconPos.x * mapPanelSize.sizeDelta.x) - (mapPanelSize.sizeDelta.x * 0.5f), (iconPos.y * mapPanelSize.sizeDelta.y) - (mapPanelSize.sizeDelta.y * 0.5f)); //Convert the result to a normalize size
            newIcon.GetComponent<RectTransform>().anchoredPosition = iconPos;
            iconItems.Add(newIcon);
            //Organize the icons in the map depending of its importance
            //so players icons always appear in the top of icons in the map
            if (icon.name.Contains("map_green") || icon.name.Contains("book") || icon.name.Contains("nymph") || icon.name.Contains("map_orange") || icon.name.Contains("map_black") || icon.name.Contains("map_blue") || icon.name.Contains("map_green") || icon.name.Contains("map_queen") || icon.name.Contains("map_red") || icon.name.Contains("map_ant")|| icon.name.Contains("map_wizard")|| icon.name.Contains("map_yellow"))
            {
                // Matching sprite names go on top. All others go to sibling index 2, after the
                // first two children and under later ones.
                newIcon.transform.SetAsLastSibling();
            }
            else
                newIcon.transform.SetSiblingIndex(2);
        }
        // now the player icon..
        Vector3 targetPosition2 = GameController.SharedController().player.transform.position;
        Vector3 playerEuler = GameController.SharedController().player.transform.eulerAngles;
        targetPosition2.y = 0;
        Vector2 playerIconPos = fullScreenMapCamera.WorldToViewportPoint(targetPosition2);
        playerIconPos = new Vector2((playerIconPos.x * mapPanelSize.sizeDelta.x) - (mapPanelSize.sizeDelta.x * 0.5f), (playerIconPos.y * mapPanelSize.sizeDelta.y) - (mapPanelSize.sizeDelta.y * 0.5f));
        playerIconRect.anchoredPosition = playerIconPos;
        // Uses the negated yaw because Y rotation turns clockwise seen from above, while UI Z
        // rotation turns counter-clockwise.
        playerIconRect.eulerAngles = new Vector3(0, 0, -playerEuler.y);   //Set a rotation to the player icon depending of the rotation of the player
        // Placed last so it draws above every other map icon.
        playerIconRect.SetAsLastSibling();
    }
}
