/*
 * Destroys this object, or its whole root when destroyRoot is set, deadTime seconds after Awake.
 */
using UnityEngine;

public class DeadTime : MonoBehaviour {
    public bool destroyRoot;
    public float deadTime = 1.5f;
	void Awake () {
        Destroy(destroyRoot ? transform.root.gameObject : gameObject, deadTime);
	}
}
