using UnityEngine;

// An enemy with a special effect of its own, stopped by Enemy.StopSpecialEffects.
public class SpecialEffectEnemy : MonoBehaviour
{
	public void Stop()
	{
		throw new System.NotImplementedException("Offline adventure: enemies: stopping the special effect");
	}
}
