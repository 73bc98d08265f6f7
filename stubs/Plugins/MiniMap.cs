// Stand-in for UI MiniMap (Lovatto Studio): bl_MiniMap, bl_MiniMapItem, bl_IconItem and ItemEffect,
// plain components that keep their settings; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public enum ItemEffect
{
	None
}

public class bl_MiniMap : MonoBehaviour
{
	// The object the map follows.
	public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
	// The object the icon marks; the item's own object unless set.
	public Transform Target;
	public Vector3 OffSet;
	public GameObject GraphicPrefab;
	public Sprite Icon;
	public float Size;
	public string InfoItem;
	public bool OffScreen;
	public float OffScreenSize;
	public float BorderOffScreen;
	public bool isInteractable;
	public ItemEffect m_Effect;

	void Awake()
	{
		if (Target == null)
		{
			Target = transform;
		}
	}

	// Removes the item from the map.
	public void DestroyItem(bool immediate)
	{
		Destroy(this);
	}
}

public class bl_IconItem : MonoBehaviour
{
	public Text InfoText;

	// Removes the icon from the full screen map.
	public void DestroyIcon(bool immediate)
	{
		Destroy(gameObject);
	}
}
