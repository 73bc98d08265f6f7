/*
 * Adds and removes a minimap marker for this object at runtime. It does this by attaching a
 * bl_MiniMapItem component configured from the prefab, icon and size fields.
 */
using UnityEngine;


public class MiniMapItemPlacer : MonoBehaviour
{
    public GameObject miniMapGraphicPrefab;
    public Sprite miniMapIcon;
    public float mapItemSize = 10.0f;

    private bl_MiniMapItem mapItem;

    public void DestroyMiniMapItem()
    {
        if (mapItem != null)
        {
            // The item's own cleanup runs first, then the component is removed; afterwards Unity's
            // null check treats the field as gone.
            mapItem.DestroyItem(true);
            Destroy(mapItem);
        }
    }

    public void CreateMiniMapItem()
    {
        // Nothing is created unless both the graphic prefab and the icon are assigned.
        if (miniMapGraphicPrefab != null && miniMapIcon != null)
        {
            mapItem = gameObject.AddComponent<bl_MiniMapItem>();
            mapItem.GraphicPrefab = miniMapGraphicPrefab;
            mapItem.Icon = miniMapIcon;
            mapItem.Size = mapItemSize;
            mapItem.InfoItem = string.Empty;
            mapItem.OffScreen = false;
            mapItem.isInteractable = false;
            mapItem.BorderOffScreen = 0.01f;
            mapItem.OffScreenSize = 10.0f;
            mapItem.m_Effect = ItemEffect.None;
        }
    }
}
