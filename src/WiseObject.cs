using UnityEngine;

// The wise cat: gives the player a tip when reached (tag WiseCat).
public class WiseObject : MonoBehaviour
{
	public void PresentTip()
	{
		throw new System.NotImplementedException("Quest items: presenting a tip");
	}
}
