/*
 * Draws a filled, outlined box in the editor while this rect is selected.
 */
using UnityEngine;

public class bl_WorldSpace : MonoBehaviour {

    [Header("Use UI editor Tool for scale the wordSpace")]
    public Color GizmoColor = new Color(1, 1, 1, 0.75f);

    void OnDrawGizmosSelected()
    {
        RectTransform rect = GetComponent<RectTransform>();
        Vector3 scale = rect.sizeDelta;
        Vector3 pos = rect.position;
        Gizmos.color = GizmoColor;
        // The rect's size delta spans x and z; box height stays 2.
        Gizmos.DrawCube(pos, new Vector3(scale.x, 2, scale.y));
        Gizmos.DrawWireCube(pos, new Vector3(scale.x, 2, scale.y));
    }
}
