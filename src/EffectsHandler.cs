using DigitalRuby.ThunderAndLightning;
using UnityEngine;

// The spell effects that sit on the player: launch effects at the hand, feet smoke, and the thunder
// bolt that strikes the player for thunderTime seconds when a lightning spell lands.
public class EffectsHandler : MonoBehaviour
{
	public GameObject plasmaLaunchEffect;
	public GameObject poisonLaunchEffect;
	public GameObject smokeEffect;
	public LightningBoltScript thunderEffect;
	public float thunderTime = 1f;

	public void ShowThunderEffect(KTPlayer player)
	{
		thunderEffect.EndObject = player.effectHitTarget;
		// Off and on again, so a strike during the last one starts over.
		thunderEffect.gameObject.SetActive(false);
		thunderEffect.gameObject.SetActive(true);
		CancelInvoke("HideThunderEffect");
		Invoke("HideThunderEffect", thunderTime);
	}

	void HideThunderEffect()
	{
		thunderEffect.gameObject.SetActive(false);
	}
}
