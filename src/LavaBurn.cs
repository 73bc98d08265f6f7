using UnityEngine;

// The burning sound of a lava patch while the player stands in it.
public class LavaBurn : MonoBehaviour
{
	public void PlayBurnSound()
	{
		throw new System.NotImplementedException("Eating, drinking: the lava burn sound");
	}

	public void StopBurnSound()
	{
		throw new System.NotImplementedException("Eating, drinking: stopping the lava burn sound");
	}
}
