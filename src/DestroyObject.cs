/*
 * Destroys its object after destroyDelay seconds. It fires onDestroyObject after a separate
 * destroyCallbackDelay, and a callback still pending at destruction does not run.
 */
using System;
using UnityEngine;

public class DestroyObject : MonoBehaviour {
    public Action onDestroyObject;
    public float destroyDelay = 0;
    public float destroyCallbackDelay = 0;
	// Use this for initialization
	void Start () {
        Invoke("DestroySelf", destroyDelay);
        Invoke("CallDelegateEvent", destroyCallbackDelay);
	}
	
    void CallDelegateEvent()
    {
        if(onDestroyObject != null)
        {
            onDestroyObject();
        }
    }

	void DestroySelf()
	{
		Destroy(gameObject);
	}
}
