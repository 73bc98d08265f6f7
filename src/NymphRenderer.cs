/*
 * Relays Unity's OnBecameInvisible for this renderer to the subscribed callback, if there is one.
 */
using System;
using UnityEngine;

public class NymphRenderer : MonoBehaviour
{
	public Action<NymphRenderer> onBecameInvisibleAction;

	private void OnBecameInvisible()
	{
		if (this.onBecameInvisibleAction != null)
		{
			this.onBecameInvisibleAction(this);
		}
	}
}
