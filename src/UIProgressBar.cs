using UnityEngine;

// A bar filled from 0 to 1 (eating, stamina, level progress); like a UI image's fill, the amount is
// kept within 0 and 1.
public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float fill;

	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp(value, 0f, 1f); }
	}
}
