using UnityEngine;

// The spell effects that sit on the player: launch effects at the hand, feet smoke, thunder.
public class EffectsHandler : MonoBehaviour
{
	public GameObject plasmaLaunchEffect;
	public GameObject poisonLaunchEffect;
	public GameObject smokeEffect;

	public void ShowThunderEffect(KTPlayer player)
	{
		throw new System.NotImplementedException("Magic spells: the thunder effect");
	}
}
