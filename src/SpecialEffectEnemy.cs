using UnityEngine;

// An enemy with a special effect of its own (the objects in effects, e.g. fire or smoke around it),
// stopped by Enemy.StopSpecialEffects.
public class SpecialEffectEnemy : MonoBehaviour
{
	public GameObject[] effects;

	public void Stop()
	{
		foreach (GameObject effect in effects)
		{
			effect.SetActive(false);
		}
	}
}
