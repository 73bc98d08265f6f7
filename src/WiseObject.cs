using UnityEngine;

// The wise cat: gives the player a tip when reached (tag WiseCat), the next of its tips each time;
// one tip at a time (each of the player's colliders reaches it).
public class WiseObject : MonoBehaviour
{
	public string[] tips;

	// How long a tip stays on screen, in seconds.
	public float tipDuration = 5f;

	int nextTip;
	bool isTelling;

	public void PresentTip()
	{
		if (isTelling)
		{
			return;
		}
		isTelling = true;
		Invoke("EndTip", tipDuration);
		GameController.SharedController().ShowTipText(tips[nextTip], tipDuration);
		nextTip = (nextTip + 1) % tips.Length;
	}

	void EndTip()
	{
		isTelling = false;
	}
}
