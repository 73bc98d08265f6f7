// Stand-in for the magic effects package: EffectSettings and CollisionInfo, plain; no effect is drawn.
using UnityEngine;

public class CollisionInfo
{
}

public class EffectSettings : MonoBehaviour
{
	// Told that the effect hit something; the effect has nothing to show here.
	public virtual void OnCollisionHandler(CollisionInfo e)
	{
	}
}
