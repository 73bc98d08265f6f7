using UnityEngine;

// A bar filled from 0 to 1 (eating, stamina, level progress).
public class UIProgressBar : MonoBehaviour
{
	public float fillAmount;
}
