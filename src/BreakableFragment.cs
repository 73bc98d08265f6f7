/*
 * Destroys its fragment object once no camera renders it any longer.
 */
using UnityEngine;

public class BreakableFragment : MonoBehaviour
{
	void OnBecameInvisible ()
    {
		Destroy(gameObject);
	}
}
