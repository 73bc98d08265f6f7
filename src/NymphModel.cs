/*
 * Forwards each BlowPetalsComplete call to the subscribed callback, passing itself, and does
 * nothing otherwise.
 */
using System;
using UnityEngine;

public class NymphModel : MonoBehaviour
{
	public Action<NymphModel> onBlowPetalsCompleteAction;

	private void BlowPetalsComplete()
	{
		if (this.onBlowPetalsCompleteAction != null)
		{
			this.onBlowPetalsCompleteAction(this);
		}
	}
}
