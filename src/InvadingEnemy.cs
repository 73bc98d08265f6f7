/*
 * Raises OnDeath with itself when Died is called, provided a handler is subscribed.
 */
using UnityEngine;

public class InvadingEnemy : MonoBehaviour
{
	public System.Action<InvadingEnemy> OnDeath;

	void Start()
	{
	}

	public void Died()
	{
		if (OnDeath != null)
		{
			OnDeath(this);
		}
	}
}
