using UnityEngine;

// The burning sound of a lava patch while the player stands in it: the looping AudioSource on this object.
public class LavaBurn : MonoBehaviour
{
	public void PlayBurnSound()
	{
		GetComponent<AudioSource>().Play();
	}

	public void StopBurnSound()
	{
		GetComponent<AudioSource>().Stop();
	}
}
